using UnityEngine;

/// <summary>
/// Arms the targets it names at the start and, once all of them are down, brings them all back.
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

		Trigger(this, true);
	}
#endregion
}
