using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class RoomIconsList : MonoBehaviour {

    public RoomIconsListItem[] ListItems;

    public void RefreshList(List<RoomType> roomTypes, List<int> roomStatuses) {

        if(roomTypes == null) {
            return;
        }

        //initialize the status list if this is passed in as null
        if(roomStatuses == null) {
            roomStatuses = new List<int>();
        }

        //if we don't have a status for a room, assign it to 0.
        while(roomStatuses.Count < roomTypes.Count) {
            roomStatuses.Add(0);
        }

        int arrowIndex = 0;
        //find any positive statuses, indicating some current problems
        for(int i = 0; i < roomStatuses.Count; ++i) {
            if(roomStatuses[i] == 1) {
                arrowIndex++;
            }
        }

        int index = 0;
        for(;index < ListItems.Length && index < roomTypes.Count; ++index) {
           
            RoomIconsListItem item = ListItems[index];
            if(roomStatuses[index] == 0) {

                item.RefreshNeutral(roomTypes[index]);
            }
            else {
                bool issue = roomStatuses[index] > 0;
                item.RefreshWithStatus(roomTypes[index], issue);
            }

            item.ToggleArrowIndicator(index == arrowIndex);

        }

        //if this has too many slots for what we want to show right now, hide the rest
        for (; index < ListItems.Length; ++index) {
            ListItems[index].Hide();
        }

    }
}
