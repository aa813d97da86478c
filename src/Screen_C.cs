using UnityEngine;

/// <summary>
/// Exposes the player model assigned in the inspector, or null if unassigned.
/// </summary>
public class Screen_C : MonoBehaviour {
	public Player.Model obj_player;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}


	//----------------------------------------------- GETTERS & SETTERS

	public Player.Model Get_Player_Object()
	{
		return obj_player;
	}
}
