/*
 * Extension that shuffles a list in place by swapping each position with a random one at or after it, returning
 * the same list so calls can be chained.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public static class utils
{
	public static List<T> Shuffle<T>(this List<T> list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			T tmp = list[i];
			int r_i = UnityEngine.Random.Range(i, list.Count);
			list[i] = list[r_i];
			list[r_i] = tmp;
		}
		return list;

	}
}
