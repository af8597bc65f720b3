/// <summary>
/// A timer's callback (xd_timer, M3GameTe.AddTe); data is the number given when the timer was set.
/// </summary>
public delegate void te_pt(int data);
