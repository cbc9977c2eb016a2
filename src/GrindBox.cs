using UnityEngine;

/// <summary>
/// Marks a rail; the rider grinds along its path.
/// </summary>
public class GrindBox : MonoBehaviour
{
	public LeanTweenPath LTPath;
}
