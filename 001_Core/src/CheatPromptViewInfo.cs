/*
 * Empty view info type that CheatPrompt casts its ViewInfo to.
 */
using Core.Interface;

using UnityEngine;

public class CheatPromptViewInfo : IViewInfo {
}
