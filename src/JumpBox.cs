using UnityEngine;

/// <summary>
/// Flag component; it has no behaviour of its own.
/// </summary>
public class JumpBox : MonoBehaviour
{
	public bool mandatory;
	
	// Use this for initialization
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}
}
