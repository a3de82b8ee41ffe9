namespace NORMEVO
{
	/// <summary>
	/// リクエストの状態
	/// </summary>
	public enum RequestStatus
	{
		None,
		OK,
		Error,
	}
}
