/// <summary>
/// Looks up a localized string by key, creating LocalizationManager on first use; a missing key
/// comes back unchanged.
/// </summary>
public static class L
{
	public class LocalizedString
	{
		public string value;
	}

	public static LocalizedString LString(string key)
	{
		if(LocalizationManager.Instance == null)
		{
			LocalizationManager.Initialize();
		}

		return new LocalizedString { value = LocalizationManager.Instance.Get(key) };
	}
}
