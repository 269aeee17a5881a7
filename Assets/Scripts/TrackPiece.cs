using UnityEngine;

/// <summary>
/// Plain data describing one track piece in world terms, used to keep obstacles inside its width.
/// </summary>
public class TrackPiece {

	public Vector3 position;
	public Vector3 forward;
	public Vector3 right;
	// Multiply by its local scale to get the full distance
	public float width;
	public float depth;
	public float destructionDistance;
	
	/// <summary>
	/// Leftmost center an obstacle can take while staying inside the width, e.g. width 10 and
	/// obstacle 2 give 4 units left of position.
	/// </summary>
	public Vector3 GetMin(float obstacleWidth)
	{
		// Note: width is actually along local right, although this is execellent as Unity by default has right > forward
		return position + (right.normalized * (-width/2f + obstacleWidth/2f));
	}
	
	public Vector3 GetMax(float obstacleWidth)
	{
		return position + (right.normalized * (width/2f - obstacleWidth/2f));
	}
	
	public Vector3 GetCenter()
	{
		return position;
	}

	public bool ObstacleOnTrack(ObstacleInfo o)
	{
		// Compares only world X, so this holds for pieces whose right axis is world X.
		if (o.transform.position.x < GetMin(o.GetWidth()).x)
			return false;
		if (o.transform.position.x > GetMax(o.GetWidth()).x)
			return false;
		
		return true;
	}
	/// <summary>
	/// Distance from the obstacle to the nearest allowed center toward the chosen wall.
	/// </summary>
	public float SpaceRemaining(ObstacleInfo o, bool leftWall)
	{
		if (leftWall)
			return Vector3.Distance(GetMin(o.GetWidth()), o.transform.position);
		else
			return Vector3.Distance(GetMax(o.GetWidth()), o.transform.position);
	}
}
