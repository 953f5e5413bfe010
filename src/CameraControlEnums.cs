/*
 * Two plain enums; MouseCodeEnum starts with None, so its default value means no input.
 */
using UnityEngine;

public enum MouseCodeEnum {None, ScrollWheel, X, Y}
public enum TargetEnum {Height, Distance, PanX, PanY, Pivot }
