using UnityEngine;
using System.Collections;
using PathologicalGames;

/// <summary>
/// A broken-off piece of a target: after a while it goes back to its pool, held still again for
/// its next use.
/// </summary>
public class TargetDesintegrator : MonoBehaviour
{
#region Methods
	public void Desintegrate(float time)
	{
		StartCoroutine(DespawnTimer(time));
	}

	private IEnumerator DespawnTimer(float time)
	{
		yield return new WaitForSeconds(time);

		Rigidbody body = GetComponent<Rigidbody>();
		if (body)
		{
			body.isKinematic = true;
			body.velocity = Vector3.zero;
		}
		PoolManager.Pools["Particles"].Despawn(transform);
	}
#endregion
}
