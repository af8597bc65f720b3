/// <summary>
/// Load modes, the byMode3 of cts_char_load_t (its mode enum).
/// </summary>
public enum Mode
{
	MODE_REQ_REFIT = 9,	//!< refit
}
