// Stand-ins for the outside libraries: placeholder until they land.
internal static class PluginsPlaceholder { }
