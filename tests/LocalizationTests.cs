/*
 * Loads each language's package on a fresh game, checks two known texts, requires a non-empty text
 * for every LocalizedID value, and expects an id equal to the count of declared values to throw.
 */
using System;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class LocalizationTests
	{
		[Theory]
		[InlineData(SystemLanguage.Spanish, "Nivel", "Bailarina")]
		[InlineData(SystemLanguage.Portuguese, "Nível", "Bailarina")]
		[InlineData(SystemLanguage.German, "Level", "Ballerina")]
		public void EachLanguageHasAllItsTexts(SystemLanguage language, string level, string ballerina)
		{
			InventoryTests.NewGame();
			LocalizationManager localization = new LocalizationManager();
			localization.LoadLocalizationPackage(language);
			Assert.Equal(level, localization.GetLocalizedText(LocalizedID.Level));
			// Kicker names are reached by adding the Kickers value to Kicker_Chica_Pollo, so these
			// ids must follow the Kickers order.
			Assert.Equal(ballerina, localization.GetLocalizedText(LocalizedID.Kicker_Chica_Pollo + (int) Kickers.L_Bailarina));
			foreach (LocalizedID id in Enum.GetValues(typeof(LocalizedID)))
				Assert.False(string.IsNullOrEmpty(localization.GetLocalizedText(id)), id.ToString());
			Assert.Throws<IndexOutOfRangeException>(() => localization.GetLocalizedText((LocalizedID) Enum.GetValues(typeof(LocalizedID)).Length));
		}
	}
}
