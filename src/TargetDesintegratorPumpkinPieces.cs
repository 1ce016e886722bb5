using UnityEngine;
using System.Collections;
using PathologicalGames;

/// <summary>
/// A burst pumpkin: its pieces start whole, are pushed out from the hit point and go back to the
/// pool after a while.
/// </summary>
public class TargetDesintegratorPumpkinPieces : MonoBehaviour
{
#region Variables
	public float force		= 3f;
	public float radius		= 1f;
	public float lifeTime	= 3f;

	private Rigidbody[] pieces;
	private Vector3[] startPositions;
#endregion

#region Methods
	void Awake()
	{
		pieces = GetComponentsInChildren<Rigidbody>(true);
		startPositions = new Vector3[pieces.Length];
		for (int i = 0; i < pieces.Length; i++)
		{
			startPositions[i] = pieces[i].transform.localPosition;
		}
	}

	public void Init(Vector3 hitPoint)
	{
		for (int i = 0; i < pieces.Length; i++)
		{
			pieces[i].transform.localPosition = startPositions[i];
			pieces[i].velocity = Vector3.zero;
			pieces[i].AddExplosionForce(force, hitPoint, radius, 0, ForceMode.Impulse);
		}

		StopAllCoroutines();
		StartCoroutine(DespawnTimer());
	}

	private IEnumerator DespawnTimer()
	{
		yield return new WaitForSeconds(lifeTime);
		PoolManager.Pools["Particles"].Despawn(transform);
	}
#endregion
}
