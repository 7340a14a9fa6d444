using UnityEngine;

namespace WorldUI
{
    /// <summary>
    /// The world UI of a person that has no world model (when testing): it shows nothing.
    /// </summary>
    public class PatientUIControllerDummy : IPersonUIController
    {
        public void Init(Person person)
        {
        }

        public void Destroy()
        {
        }

        public void ShowThoughtBubble(bool isPositive, Sprite thoughtSprite)
        {
        }
    }
}
