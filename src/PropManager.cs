/*
 * Keeps a static registry of placed props, plus a corridor list of props that were not room-owned
 * when they were registered. CreateNewProp builds a prop and attaches its controllers, which are
 * dummy objects in test runs and pooled scene components otherwise. It does not register the prop;
 * AddProp does that, and it must run before a GridCell's PropId lookup can find the prop. The
 * queries and counts here skip room-owned props, and the purchase checks combine price, currency
 * and the player's level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PropManager
{
    private static List<Prop> placedProps;
    public static List<Prop> PlacedProps { get { return placedProps; } }
    /// <summary>
    /// Holds props that were not room-owned when they were added. A later change of ownership does
    /// not move a prop into or out of this list.
    /// </summary>
    private static List<Prop> corridorProps;

    static PropManager()
    {
        placedProps = new List<Prop>();

        corridorProps = new List<Prop>();
    }

    /// <summary>
    /// Sets Level after Init and then attaches controllers. The new prop is not yet in PlacedProps.
    /// </summary>
    public static Prop CreateNewProp(PropType propType, int modelVariation = 0, int level = 0)
    {
        Prop newProp = new Prop();
        newProp.Init(propType, modelVariation);
        newProp.Level = level;

        AttachPropControllers(newProp);

        return newProp;
    }

    private static void AttachPropControllers(Prop prop)
    {
        if (prop == null) return;
        if (HossimSettings.IsTesting)
        {
            // One dummy object serves as both the grid-item controller and the prop controller.
            // The UI dummy does the same for the two UI roles.
            PropControllerDummy controller = new PropControllerDummy();
            prop.GridItemController = controller;
            prop.PropController = controller;

            PropUIControllerDummy uiController = new PropUIControllerDummy();
            prop.GridItemUIController = uiController;
            prop.PropUIController = uiController;
        }
        else
        {
            GameObject baseObject = PooledResourceManager.Instance.GetPropBaseObject();

            // A PropController left on the pooled object from an earlier use is removed. Then a
            // new one is added, a LobbyDeskController for lobby desks and the base type for
            // everything else. Unity's Destroy takes effect at the end of the frame.
            PropController controller = baseObject.GetComponent<PropController>();
            if (controller != null)
            {
                GameObject.Destroy(controller);
            }

            if (prop.PropType == PropType.LobbyDesk)
            {
                controller = baseObject.AddComponent<LobbyDeskController>();
            }
            else
            {
                controller = baseObject.AddComponent<PropController>();
            }
            prop.GridItemController = controller;
            prop.PropController = controller;

            // An existing UI component on the pooled object is reused rather than replaced.
            WorldUI.PropUIController uiController = baseObject.GetComponent<WorldUI.PropUIController>();
            if (uiController == null)
            {
                uiController = baseObject.AddComponent<WorldUI.PropUIController>();
            }
            prop.GridItemUIController = uiController;
            prop.PropUIController = uiController;
        }
    }

    public static void ClearProps()
    {
        if (placedProps != null)
        {
            // Each prop is removed from the grid before its controller is destroyed. The list is
            // cleared once the loop ends.
            for (int i = placedProps.Count - 1; i >= 0; i--)
            {
                Prop prop = placedProps[i];
                if (prop != null)
                {
                    prop.RemoveItem();
                    prop.GridItemController.Destroy();
                    prop = null;
                }
            }
            placedProps.Clear();
        }

        if (corridorProps != null)
        {
            corridorProps.Clear();
        }
    }

    public static List<Prop> GetCorridorProps()
    {
        return corridorProps;
    }

    /// <summary>
    /// Counts only props not owned by a room. A negative variation counts every model variation.
    /// </summary>
    public static int GetPlacedPropsCount(PropType propType, int variation = -1)
    {
        int count = 0;
        for (int i = 0; i < PlacedProps.Count; i++)
        {
            Prop item = PlacedProps[i];
            if (item != null && !item.IsRoomOwned && item.PropType == propType)
            {
                if (variation >= 0)
                {
                    if (item.ModelVariation == variation)
                    {
                        count++;
                    }
                }
                else
                {
                    count++;
                }
            }
        }
        return count;
    }

    public static void AddProp(Prop prop)
    {
        if (!PlacedProps.Contains(prop))
        {
            PlacedProps.Add(prop);
        }

        // Corridor membership is decided once, here, from ownership at the time of adding.
        if (!corridorProps.Contains(prop) && !prop.IsRoomOwned)
        {
            corridorProps.Add(prop);
        }
    }

    public static void RemoveProp(Prop prop)
    {
        PlacedProps.Remove(prop);
        corridorProps.Remove(prop);
    }

    public static Prop GetPropById(long propId)
    {
        // Gives null when no placed prop has this ItemId.
        return PlacedProps.Find(delegate (Prop prop)
        {
            return prop.ItemId == propId;
        });
    }

    public static List<Prop> GetPlacedPropsOfType(PropType propType)
    {
        List<Prop> props = new List<Prop>();

        for (int i = 0; i < PlacedProps.Count; i++)
        {
            Prop item = PlacedProps[i];
            if (item == null || propType != item.PropType || item.IsRoomOwned) continue;

            props.Add(item);
        }

        return props;
    }

    public static bool CanPurchaseProp(PropType propType, int variation)
    {
        // Affordability is checked first, and the level requirement only if the player can pay.
        bool hasEnoughMoney = CanAffordProp(propType, variation);

        if (!hasEnoughMoney)
        {
            return false;
        }

        int levelRequirement = PropDefinition.GetPropUnlockLevel(propType, variation);
        return (PlayerProfile.CurrentPlayer.Level >= levelRequirement);

    }

    public static bool CanAffordProp(PropType propType, int variation)
    {
        Currency currency = PropDefinition.GetPropCurrency(propType, variation);
        int price = PropDefinition.GetPropPrice(propType, variation);

        return PlayerProfile.CurrentPlayer.CanPay(price, currency);
    }
    public static void ToggleAllPropRangeIndicators(bool show)
    {
        for (int i = 0; i < PlacedProps.Count; i++)
        {
            Prop item = PlacedProps[i];
            if (item == null) continue;

            // Affects every placed prop, room-owned ones included.
            item.GridItemUIController.ToggleRangeImage(show);
        }
    }
}
