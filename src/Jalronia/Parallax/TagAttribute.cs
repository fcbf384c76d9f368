/*
 * Empty PropertyAttribute subclass that serves only as a marker on fields.
 */
using UnityEngine;
namespace Jalronia.Parallax
{
public class TagAttribute : PropertyAttribute { }
}
