using UnityEngine;

namespace WorldUI
{
    /// <summary>
    /// The world UI shown over a person.
    /// </summary>
    public interface IPersonUIController
    {
        void Init(Person person);

        void Destroy();

        void ShowThoughtBubble(bool isPositive, Sprite thoughtSprite);
    }
}
