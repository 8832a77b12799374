/*
 * Asset holding one language's strings in LocalizedID order.
 */
using UnityEngine;

[System.Serializable]
public class LocalizationPackage : ScriptableObject
{
	[SerializeField] public string[] TextList;
	public SystemLanguage Language;
}
