/*
 * A UIBase screen that adds no members of its own.
 */
using UnityEngine;

public class PermissionUI : UIBase
{

}
