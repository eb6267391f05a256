/*
 * Start builds a ProBuilder plane travel units wide, split 25 by 25, and aims the main camera at
 * it. Each frame Update moves this object with Perlin noise, resets the last highlighted face to
 * white, and colours blue the face whose vertex average is closest.
 */
using UnityEngine;
using ProBuilder2.Common;

/**
 * Move around a ProBuilder mesh and highlight the nearest face.
 */

public class HighlightNearestFace : MonoBehaviour
{
	private pb_Object target = null;
	private pb_Face nearest = null;
	public float travel = 50f;
	public float speed = 0.2f;

	void Start()
	{
		target = pb_ShapeGenerator.PlaneGenerator(travel, travel, 25, 25, Axis.Up, false);
		target.SetFaceMaterial(target.faces, pb_Constant.DefaultMaterial);
		target.transform.position = new Vector3(travel * .5f, 0f, travel * .5f);
		target.ToMesh();
		target.Refresh();

		Camera cam = Camera.main;
		cam.transform.position = new Vector3(25, 40, 0);
		cam.transform.localRotation = Quaternion.Euler(new Vector3(65f, 0f, 0f));
	}

	void Update()
	{
		float time = Time.time * speed;
		// Offsetting the second sample by 1 keeps x and z from moving together; the height stays
		// at 2.
		Vector3 smoothRandom = new Vector3(Mathf.PerlinNoise(time, time) * travel, 2f, Mathf.PerlinNoise(time + 1f, time + 1f) * travel);
		this.transform.position = smoothRandom;

		if(target == null)
		{
			Debug.LogWarning("Missing the ProBuilder Mesh target!");
			return;
		}

		// The position goes into the plane's local space because FaceCenter averages local vertex
		// positions.
		Vector3 relativePoint = target.transform.InverseTransformPoint(this.transform.position);

		if(nearest != null)
			target.SetFaceColor(nearest, Color.white);

		int len = target.faces.Length;
		float smallDist = Mathf.Infinity;

		// Starting from face 0 leaves nearest set even if no distance beats infinity; a plane with
		// no faces would throw here.
		nearest = target.faces[0];

		for(int i = 0; i < len; i++)
		{
			float dist = Vector3.Distance(relativePoint, FaceCenter(target, target.faces[i]));
			if(dist < smallDist)
			{
				smallDist = dist;
				nearest = target.faces[i];
			}
		}

		target.SetFaceColor(nearest, Color.blue);
		target.RefreshColors();
	}

	// Get the center of a face
	Vector3 FaceCenter(pb_Object pb, pb_Face face)
	{
		Vector3[] v = pb.vertices;
		Vector3 center = Vector3.zero;

		foreach(int di in face.distinctIndices)
		{
			center.x += v[di].x;
			center.y += v[di].y;
			center.z += v[di].z;
		}

		// Dividing by the count of distinct indices keeps shared vertices from weighting the
		// average twice.
		float tf = face.distinctIndices.Length;
		center.x /= tf;
		center.y /= tf;
		center.z /= tf;

		return center;
	}
}
