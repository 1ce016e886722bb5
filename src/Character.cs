/*
 * Holds a character's id, the weapon and projectile attachment transforms, two special ids and
 * three base stats, and offers empty virtual hooks for awake, round start, update, taking out and
 * putting away that subclasses can override.
 */
using UnityEngine;
using System.Collections;

public class Character : MonoBehaviour
{
#region Variables
	public int id				= 0;
	public Transform weaponDummy;	
	public Transform projectileDummy;
	public int specialPassive	= 0;
	public int specialActive	= 0;

	//// Stats
	public float statStrength			= 1f;
	public float statDexterity			= 1f;
	public float statWillpower			= 1f;
	

#endregion

#region Methods
	
	protected virtual void Awake ()
	{

	}
	
	public virtual void StartRound()
	{

	}
	
	// Update is called once per frame
	protected virtual void Update ()
	{

	}
	
	public virtual void TakeOut()
	{
		
	}
	
	public virtual void PutAway()
	{
		
	}
	
	private IEnumerator TakeOutTimer(float time)
	{
		yield return new WaitForSeconds(time);
	}
#endregion
}
