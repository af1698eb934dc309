/*
 * Two give kinds; DefaultValue records Normal, which is also the zero default.
 */
using System.ComponentModel;

[DefaultValue(NGiveType.Normal)]
public enum NGiveType
{
	Normal = 0,
	Post = 1,
}
