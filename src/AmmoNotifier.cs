using UnityEngine;

/// <summary>
/// Points at the ammo label that the game screen uses in the current button mode.
/// </summary>
public class AmmoNotifier : MonoBehaviour
{
#region Variables
	public Transform Target;
#endregion
}
