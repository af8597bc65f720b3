/// <summary>
/// States of a timed job (TERefit.byTEType5). A queued job (1) keeps its duration, a working one
/// its end time.
/// </summary>
public enum TEType
{
	TE_WORKING = 0,
}
