/*
 * Integer codes for the three power-up kinds: bomb, color and arrow.
 */
using UnityEngine;

public class ConstantsAP {

	#region power up
	public int PW_BOM = 1;
	public int PW_COLOR = 2;
	public int PW_ARROW = 3;

	#endregion

}
