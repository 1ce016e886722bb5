using UnityEngine;
using System.Collections;

/// <summary>
/// Arms the targets it names at the start and, once all of them are down, brings them all back a
/// frame later, when the last one's hit is over.
/// </summary>
public class Activator : EnemyTrigger
{
#region Methods
	void Start()
	{
		Trigger(this, false);
	}

	public void ObjectToTriggerDied(Enemy enemy)
	{
		for (int i = 0; i < objectsToTrigger.Length; i++)
		{
			Enemy target = objectsToTrigger[i] as Enemy;
			if (target && !target.isShotDown)
				return;
		}

		StartCoroutine(Renew());
	}

	IEnumerator Renew()
	{
		yield return null;
		Trigger(this, true);
	}
#endregion
}
