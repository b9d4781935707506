/// <summary>
/// Result of a Facebook invite (InviteFB): the number of invited friends, or 0 on failure.
/// </summary>
public delegate void OnShareSuccessDelegate(int count);
