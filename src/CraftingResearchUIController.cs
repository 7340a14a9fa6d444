using DoozyUI;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Controller for Crafting UIs.
/// </summary>
public class CraftingResearchUIController : UISingleton<CraftingResearchUIController>
{}
