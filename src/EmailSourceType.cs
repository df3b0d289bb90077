/*
 * Three source kinds with explicit values: System 0, PVP 1, ShiLi 2.
 */
using UnityEngine;

public enum EmailSourceType
{
    System = 0,
    PVP = 1,
    ShiLi = 2,
}
