/*
 * Empty view info type that ActivityTypeSelectionScreen casts its ViewInfo to.
 */
using Core.Interface;

using UnityEngine;

public class ActivityTypeSelectionScreenViewInfo : IViewInfo {
}
