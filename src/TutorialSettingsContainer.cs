/*
 * Saves and restores the layout of every tutorial frame (text position and arrow offsets) as JSON.
 * CreateContainer copies the frames from the TutorialMasterScript found in the scene.
 * ReadFromSavedFile parses a file and calls InitTutorialFromContainer, which writes the saved
 * values back. Tutorials and frames are paired by their index, and anything without a partner on
 * the other side is left alone.
 */
using UnityEngine;

using Newtonsoft.Json;

using System.Collections.Generic;

public class TutorialSettingsContainer : DataContainer
{
    private class OneTutorialData
    {
        /// <summary>
        /// The frames of one tutorial are kept in order, because they are later matched back by
        /// index.
        /// </summary>
        [JsonProperty("frames")]
        public List<OneFrameData> FrameData;

        /// <summary>
        /// Json.NET uses this empty constructor when reading; the other one copies from a live
        /// tutorial.
        /// </summary>
        [JsonConstructor]
        public OneTutorialData() { }
        public OneTutorialData(TutorialMasterScript.tutorialClass tutorial)
        {
            FrameData = new List<OneFrameData>();
            foreach (var frame in tutorial.myFrames)
            {
                FrameData.Add(new OneFrameData(frame));
            }
        }
    }

    private class OneFrameData
    {
        [JsonProperty("text_pos")]
        public Vector2 TextPosition;
        [JsonProperty("arrow_offset_x")]
        public float ArrowOffsetX;
        [JsonProperty("arrow_offset_y")]
        public float ArrowOffsetY;

        [JsonConstructor]
        public OneFrameData() { }
        public OneFrameData(TutorialMasterScript.frameClass frame)
        {
            TextPosition = frame.tutorialFramePosition;

            ArrowOffsetX = frame.arrowOffset_x;
            ArrowOffsetY = frame.arrowOffset_y;
        }

        public bool ShouldOverwriteFrame(TutorialMasterScript.frameClass frame)
        {
            // Unity's Vector2 inequality is an approximate comparison, while the two offsets are
            // compared exactly; any difference means the frame is rewritten.
            if (frame.tutorialFramePosition != this.TextPosition
                || frame.arrowOffset_x != this.ArrowOffsetX
                || frame.arrowOffset_y != this.ArrowOffsetY)
            {
                return true;
            }

            return false;
        }

        public void WriteIntoFrame(TutorialMasterScript.frameClass frame)
        {
            frame.tutorialFramePosition = TextPosition;
            frame.arrowOffset_x = ArrowOffsetX;
            frame.arrowOffset_y = ArrowOffsetY;
        }
    }

    /// <summary>
    /// This private field is still written and read because of its JsonProperty attribute.
    /// </summary>
    [JsonProperty("tutorials")]
    private List<OneTutorialData> SavedTutorials;

    public TutorialSettingsContainer()
    {

    }

    public static TutorialSettingsContainer CreateContainer()
    {
        TutorialSettingsContainer container = new TutorialSettingsContainer();
        // The data is read from the first TutorialMasterScript found in the loaded scenes.
        var tutorialMaster = UnityEngine.Object.FindObjectOfType<TutorialMasterScript>();

        container.SavedTutorials = new List<OneTutorialData>();

        foreach (var tutorial in tutorialMaster.myTutorials)
        {
            OneTutorialData tutorialData = new OneTutorialData(tutorial);
            container.SavedTutorials.Add(tutorialData);
        }

        return container;
    }
    public void InitTutorialFromContainer()
    {
        TutorialMasterScript tutorialMaster = UnityEngine.Object.FindObjectOfType<TutorialMasterScript>(); ;

        // Tutorials are matched by index up to the shorter list. With 5 tutorials in the scene and
        // 3 saved, only the first 3 are updated, and frames inside each are matched the same way.
        for (int i = 0; i < tutorialMaster.myTutorials.Count && i < this.SavedTutorials.Count; i++)
        {
            TutorialMasterScript.tutorialClass tutorial = tutorialMaster.myTutorials[i];
            OneTutorialData tutorialSavedData = this.SavedTutorials[i];
            
            for (int j = 0; j < tutorial.myFrames.Count && j < tutorialSavedData.FrameData.Count; j++)
            {
                TutorialMasterScript.frameClass frame = tutorial.myFrames[j];
                OneFrameData frameSavedData = tutorialSavedData.FrameData[j];
                if (frameSavedData.ShouldOverwriteFrame(frame))
                {
                    // The log gives the tutorial and frame index of each frame that changed.
                    Debug.Log(string.Format("Overwritten frame data for T{0} F{1}", i, j));
                    frameSavedData.WriteIntoFrame(frame);
                }
            }
        }
    }
    public static void ReadFromSavedFile(string filename)
    {
        // The file is read outside the try block, so an error reading the file reaches the caller,
        // while a parse error is only logged.
        string tutorialsData = System.IO.File.ReadAllText(filename);
        TutorialSettingsContainer container;
        try
        {
            container = JsonConvert.DeserializeObject<TutorialSettingsContainer>(tutorialsData);
        }
        catch (System.Exception e)
        {
            Debug.LogError("Could not parse file:  " + e.Message);
            return;
        }

        container.InitTutorialFromContainer();
    }
}
