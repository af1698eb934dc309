/*
 * A dialog for dual registration permission that only runs the base GUI start.
 */
using UnityEngine;

public class NPanelDualRegPermissionGui : NGuiBase
{
	protected override void Start()
	{
		base.Start();
	}
}
