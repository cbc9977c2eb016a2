using UnityEngine;

/// <summary>
/// Flies the demo camera along the map's demo path, looping, while the round has not started.
/// </summary>
public class DemoCam : MonoBehaviour
{
	// Units per second along the path.
	private float speed = 2;
	private LTSpline spline;
	private float ratio;

	public void NewSpline(LeanTweenPath path)
	{
		spline = new LTSpline(path.vec3);
		ratio = 0;
	}

	void Update()
	{
		if (spline != null)
		{
			ratio = (ratio + speed * Time.deltaTime / spline.distance) % 1;
			spline.place(transform, ratio);
		}
	}
}
