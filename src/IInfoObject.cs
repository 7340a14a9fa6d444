using UnityEngine;

/// <summary>
/// Something the player can select and get details of: a grid item, a person or a block.
/// </summary>
public interface IInfoObject
{
    string GetName();

    string GetShortName();

    string GetShortDescription();

    string GetLongDescription();

    string GetDebugDesc();

    bool DetailsSelected();

    void DetailsDeselected();

    Vector3 GetPosition();

    GridItem GetGridItem();

    Person GetPerson();
}
