/*
 * Init takes the person; the other members name, place, turn and reset the model, and
 * GetMovementSpeedModifier returns the model's speed modifier.
 */
using UnityEngine;

/// <summary>
/// The world model of a person.
/// </summary>
public interface IPersonModelController
{
    void Init(Person person);

    void SetName(string name);

    void Destroy();

    float GetMovementSpeedModifier();

    void SetRootPosition(Vector3 position);

    void RotateModelTowards(Vector3 direction);

    void SetModelRotation(Quaternion rotation);

    void SetModelPosition(Vector3 position);

    void ResetModelPosition();
}
