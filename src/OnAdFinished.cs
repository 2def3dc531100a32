/// <summary>
/// Callback run when an ad finishes, told whether it succeeded.
/// </summary>
public delegate void OnAdFinished(bool success);
