/*
 * Three string shop fields, each starting as string.Empty.
 */
using UnityEngine;

public class CShop
{
	public string sp_idx;
	public string sp_name;
	public string rocket_time;

	public CShop()
	{
		sp_idx = string.Empty;
		sp_name = string.Empty;
		rocket_time = string.Empty;
	}
}
