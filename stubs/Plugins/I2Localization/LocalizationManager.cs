// Stands in for I2 Localization (I2.Loc.LocalizationManager). No translation source ships, so no
// term has a translation: GetTermTranslation returns null and NUtil.Localize shows the term itself.
namespace I2.Loc
{
	public static class LocalizationManager
	{
		public static string GetTermTranslation(string term)
		{
			return null;
		}
	}
}
