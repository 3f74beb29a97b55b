/*
 * Empty PropertyAttribute subclass that only marks the fields it is put on.
 */
using UnityEngine;

public class EnumFlagAttribute : PropertyAttribute
{
   
}
