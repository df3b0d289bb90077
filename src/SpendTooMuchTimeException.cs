/*
 * Exception whose message gives the elapsed time in milliseconds.
 */
using System;
using UnityEngine;
using FenteNo;

public class SpendTooMuchTimeException : Exception
{
	public SpendTooMuchTimeException( int spendTime )
		: base("耗时过长 ： " + spendTime + " ms")
	{
		
	}
}
