using UnityEngine;

/// <summary>
/// Anything that can be triggered; a plain one passes the trigger on to the objects it names.
/// </summary>
public class EnemyTrigger : MonoBehaviour
{
#region Variables
	public EnemyTrigger[] objectsToTrigger = new EnemyTrigger[0];
#endregion

#region Methods
	public virtual void Trigger(EnemyTrigger trigger, bool renew = false)
	{
		TriggerObjects(trigger, renew);
	}

	protected void TriggerObjects(EnemyTrigger trigger, bool renew)
	{
		for (int i = 0; i < objectsToTrigger.Length; i++)
		{
			objectsToTrigger[i].Trigger(trigger, renew);
		}
	}
#endregion
}
