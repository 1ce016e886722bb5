using UnityEngine;
using DG.Tweening;

/// <summary>
/// Points at the ammo label that the game screen uses in the current button mode, and carries the
/// arrows that a target awards there; Player counts them once they arrive.
/// </summary>
public class AmmoNotifier : MonoBehaviour
{
#region Variables
	public Transform Target;

	private Vector3 home;
#endregion

#region Methods
	void Awake()
	{
		home = transform.localPosition;
		Player.Instance.AmmoNotifier = this;
	}

	/// <summary>
	/// The tween goes on while the game screen is hidden; a new round kills it by its id.
	/// </summary>
	public void Carry(int count)
	{
		transform.localPosition = home;
		transform.DOMove(Target.position, 0.5f).SetEase(Ease.InCubic).SetId("AMMO").OnComplete(() =>
		{
			transform.localPosition = home;
			Player.Instance.AmmoArrived(count);
		});
	}
#endregion
}
