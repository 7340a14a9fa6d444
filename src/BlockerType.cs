// Why a patient is blocked.
public enum BlockerType
{
    SpecialIllness,
    SpecificRoom,
    TutorialDialog
}
