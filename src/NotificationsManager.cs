using System;
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using UnityEngine;

/// <summary>
/// Local notifications while the game is in the background: when the app loses focus, one
/// notification per kind of timer (room construction, room upgrade, research, warehouse and
/// crafting production) for the first one that finishes while away; they are cancelled when the
/// app gains focus again.
/// </summary>
public class NotificationsManager
{
    private static NotificationsManager instance;
    public static NotificationsManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new NotificationsManager();
            }
            return instance;
        }
    }

    public void FocusIsLost()
    {
        NotificationManager.CancelAll();
        if (!SceneController.IsCurrentSceneGame() || GameStateManager.IsVisitingHospital)
        {
            return;
        }

        Schedule(RoomManager.ConstructionSites.Where(r => r.ConstructionTimer != null).Select(r => r.ConstructionTimer.EndTime), "NOTIFICATION_CONSTRUCTION_DONE_TEXT");
        Schedule(RoomManager.PlacedRooms.Where(r => r.IsBeingUpgraded && r.UpgradeTimer != null).Select(r => r.UpgradeTimer.EndTime), "NOTIFICATION_UPGRADE_DONE_TEXT");

        ResearchSlot research = ResearchCraftManager.Instance.ResearchSlot;
        if (research != null && !research.IsAvailable)
        {
            Schedule(new[] { research.GetEndTime() }, "NOTIFICATION_RESEARCH_DONE_TEXT");
        }
        Schedule(ProductionEndTimes(Warehouse.PlayerWarehouse.Production), "NOTIFICATION_PRODUCTION_DONE_TEXT");
        Schedule(ProductionEndTimes(ResearchCraftManager.Instance.TimedProduction), "NOTIFICATION_CRAFTING_DONE_TEXT");
    }

    public void FocusIsGained()
    {
        NotificationManager.CancelAll();
    }

    private static IEnumerable<DateTime> ProductionEndTimes(WarehouseProductionComponent production)
    {
        if (production == null || production.ProductionSlots == null)
        {
            return Enumerable.Empty<DateTime>();
        }
        return production.ProductionSlots.Where(s => !s.IsAvailable).Select(s => s.GetEndTime());
    }

    // One notification at the earliest end time still ahead.
    private static void Schedule(IEnumerable<DateTime> endTimes, string textKey)
    {
        DateTime now = TimeManager.Now;
        List<DateTime> ahead = endTimes.Where(t => t > now).ToList();
        if (ahead.Count == 0)
        {
            return;
        }
        NotificationManager.SendWithAppIcon(ahead.Min() - now, Application.productName, LocalizationManager.GetText(textKey), Color.white);
    }
}
