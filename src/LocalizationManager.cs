/*
 * Loads the LocalizationPackage asset from Resources that matches the system language and serves
 * its strings by LocalizedID.
 */
using UnityEngine;

public class LocalizationManager
{
	private string[] localizedTexts;

	public LocalizationManager()
	{
		// Placeholder array; the constructor replaces it at once with the loaded package's list.
		localizedTexts = new string[ 130 ];

		LoadLocalizationPackage( Application.systemLanguage );
	}

	public void LoadLocalizationPackage( SystemLanguage language )
	{
		LocalizationPackage locPackage;
		// Spanish and Portuguese are matched by name and every other language falls back to
		// English, e.g. loading Localization/locPackage.Portuguese.
		if (language == SystemLanguage.Spanish) {
			locPackage = Resources.Load("Localization/locPackage." + SystemLanguage.Spanish) as LocalizationPackage;
		} else if (language == SystemLanguage.Portuguese) {
			locPackage = Resources.Load("Localization/locPackage." + SystemLanguage.Portuguese) as LocalizationPackage;
		} else {
			locPackage = Resources.Load("Localization/locPackage." + SystemLanguage.English) as LocalizationPackage;
		}
		localizedTexts = locPackage.TextList;
	}

	public string GetLocalizedText( LocalizedID id )
	{
		// The ID's integer value is the array index, so TextList must follow LocalizedID order.
		return localizedTexts[(int)id];
	}

}
