/*
 * A trade setting where Disable, 0, is both the zero default and the recorded DefaultValue.
 */
using System.ComponentModel;

[DefaultValue(NItemTrade.Disable)]
public enum NItemTrade
{
	Disable = 0,
	Able = 1,
}
