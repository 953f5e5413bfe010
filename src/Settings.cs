/*
 * Holds one global static flag, censored, which starts out true.
 */
using UnityEngine;

public class Settings
{
    public static bool censored = true;
}
