/*
 * Stacks this object's children in a vertical column using each child's RectTransform height times
 * its local y scale. Init first sets every child's anchored y and z to 0, then calls AddMore for
 * each child after the first, in order. Each call places the new child below the previous one and
 * shifts all earlier children up by half the new child's height.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyVertLayout : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
	
	/// <summary>
	/// Child n is placed below child n-1 while children 0..n-1 move up by half of n's scaled
	/// height. Example with all y at 0, child 0 height 100 and child 1 height 60: child 0 moves to
	/// 30, height_sum becomes 50 + 30 = 80, and child 1 lands at 30 - 80 = -50, so their edges meet
	/// at -20.
	/// </summary>
	void AddMore( int n )
	{
		Transform obj = transform.GetChild(n);
		RectTransform rc = obj.GetComponent<RectTransform>();
		
		float height = obj.GetComponent< RectTransform >().sizeDelta.y;
		height *= obj.localScale.y;
		height *= 0.5f;
		
		float height_sum = 0f;
		float height_pos = 0f;
		float height2;
		for( int i=0; i<n; i++ )
		{
			Transform obj2 = transform.GetChild(i);
			RectTransform rc2 = obj2.GetComponent< RectTransform>();
			
			rc2.anchoredPosition3D = new Vector3( rc2.anchoredPosition3D.x, 
				rc2.anchoredPosition3D.y + height, 0.0f );
			height_pos = rc2.anchoredPosition3D.y;
			
			height2 = obj2.GetComponent< RectTransform >().sizeDelta.y;
			height2 *= obj2.localScale.y;
			height2 *= 0.5f;
			height_sum = height2;
		}
		
		height2 = obj.GetComponent< RectTransform >().sizeDelta.y;
		height2 *= obj.localScale.y;
		height2 *= 0.5f;
		height_sum += height2;
		
		rc.anchoredPosition3D = new Vector3( rc.anchoredPosition3D.x, 
			height_pos - height_sum, 0.0f );
	}
	
	public void Init()
	{
		foreach( Transform obj in transform )
		{
			RectTransform rc = obj.GetComponent< RectTransform >();
			Vector3 pos = obj.GetComponent< RectTransform >().anchoredPosition3D;
			rc.anchoredPosition3D = new Vector3( pos.x, 0f, 0f );
		}
		
		for( int i=1; i<transform.childCount; i++ )
		{
			AddMore( i );
		}
	}
	
	void Update()
	{}
}
