using UnityEngine;
using TPManagedDLL;

/// <summary>
/// Const values are copied into callers, so changes need callers rebuilt.
/// </summary>
public class TPXTabs
{
	// Standarization of xtrace tabs to use. 
	
	public const string Game = "Game";
	
	public const string Powerups = "Powerups";
	
	public const string Menus = "Menus";
	
	public const string General = "General";
}
