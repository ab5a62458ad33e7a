/*
 * Serializable pair of string fields, defaulting to Non-organic and false.
 */
using UnityEngine;
using System;

[Serializable]
public class ConversionData
{
    public string af_status = "Non-organic";
    public string is_first_launch = "false";
}
