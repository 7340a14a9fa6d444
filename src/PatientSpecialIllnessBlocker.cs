/// <summary>
/// Blocker of type SpecialIllness that CanUnblock always rejects and whose reason is empty, while a
/// direct Unblock call returns true without changing anything.
/// </summary>
public class PatientSpecialIllnessBlocker : PatientBlocker
{
	public PatientSpecialIllnessBlocker()
	{
	}

	public override bool CanUnblock(Patient patient)
	{
		return false;
	}

	public override string GetReason(Patient patient)
	{
		return string.Empty;
	}

	public override bool Unblock(Patient patient)
	{
		return true;
	}

	public override BlockerType GetBlockerType()
	{
		return BlockerType.SpecialIllness;
	}
}
