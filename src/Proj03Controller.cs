/*
 * An empty MissileController subclass that declares no members of its own.
 */
using UnityEngine;
using PeldeLix.Module.ShopLocal;

public class Proj03Controller : MissileController
{
}
