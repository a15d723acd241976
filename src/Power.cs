using UnityEngine;

/// <summary>
/// The power-up counts, kept in PlayerPrefs under keys made from the ConstantsAP ids.
/// </summary>
public class Power : MonoBehaviour {

	ConstantsAP constants = new ConstantsAP();

	public int GetPWBom(){ return PlayerPrefs.GetInt("PW" + constants.PW_BOM); }
	public void SetPWBom(int count){ PlayerPrefs.SetInt("PW" + constants.PW_BOM, count); }

	public int GetPWColor(){ return PlayerPrefs.GetInt("PW" + constants.PW_COLOR); }
	public void SetPWColor(int count){ PlayerPrefs.SetInt("PW" + constants.PW_COLOR, count); }

	public int GetPWArrow(){ return PlayerPrefs.GetInt("PW" + constants.PW_ARROW); }
	public void SetPWArrow(int count){ PlayerPrefs.SetInt("PW" + constants.PW_ARROW, count); }

	public void SavePowerRMS(){
		PlayerPrefs.Save();
	}
}
