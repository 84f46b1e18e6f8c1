using System.Collections;
using UnityEngine;

/// <summary>
/// Flies projectiles in a straight line from their start to their target point at their speed,
/// then removes them and runs their hit callback. Made on first use when no scene holds one.
/// </summary>
public class ProjectileFactory : MonoBehaviour
{
	private static ProjectileFactory _instance;

	public static ProjectileFactory instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("ProjectileFactory").AddComponent<ProjectileFactory>();
			}
			return _instance;
		}
	}

	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
	}

	public void LaunchProjectile(ref ProjectileData projectile)
	{
		StartCoroutine(Fly(projectile));
	}

	/// <summary>
	/// A speed of 0 or less hits at once.
	/// </summary>
	private IEnumerator Fly(ProjectileData projectile)
	{
		GameObject go = null;
		if (projectile.prefab != null)
		{
			go = Instantiate(projectile.prefab, projectile.startPoint, projectile.startRotation) as GameObject;
		}
		Vector3 position = projectile.startPoint;
		while (projectile.speed > 0f && position != projectile.targetPoint)
		{
			Vector3 toTarget = projectile.targetPoint - position;
			float step = projectile.speed * Time.deltaTime;
			position = toTarget.magnitude <= step ? projectile.targetPoint : position + toTarget.normalized * step;
			if (go != null)
			{
				go.transform.position = position;
				go.transform.LookAt(projectile.targetPoint);
			}
			yield return null;
		}
		if (go != null)
		{
			Destroy(go);
		}
		if (projectile.hitCallback != null)
		{
			projectile.hitCallback();
		}
	}
}
