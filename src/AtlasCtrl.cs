/*
 * Declares a static object list and an empty Init method.
 */
using UnityEngine;
using System.Collections.Generic;

public class AtlasCtrl
{

    static List<Object> atlasCache = new List<Object>();

	public static void Init ()
	{
		
	}
}
