using UnityEngine;

/// <summary>
/// The model controller of a person that has no world model (when testing): it shows nothing.
/// </summary>
public class PersonModelControllerDummy : IPersonModelController
{
    public void Init(Person person)
    {
    }

    public void SetName(string name)
    {
    }

    public void Destroy()
    {
    }

    public float GetMovementSpeedModifier()
    {
        return 1.0f;
    }

    public void SetRootPosition(Vector3 position)
    {
    }

    public void RotateModelTowards(Vector3 direction)
    {
    }

    public void SetModelRotation(Quaternion rotation)
    {
    }

    public void SetModelPosition(Vector3 position)
    {
    }

    public void ResetModelPosition()
    {
    }
}
