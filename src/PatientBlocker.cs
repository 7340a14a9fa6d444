/*
 * Something that keeps a patient from going on with his visit (a missing room, a special illness,
 * a dialog). PatientBlockerManager sets it on the patient and asks it now and then whether the
 * patient can go on (CanUnblock) and, if so, to let him go (Unblock).
 */
public abstract class PatientBlocker
{
    public abstract bool CanUnblock(Patient patient);

    /// <summary>
    /// Lets the patient go on; true when the blocker can be taken off the patient.
    /// </summary>
    public abstract bool Unblock(Patient patient);

    public abstract string GetReason(Patient patient);

    /// <summary>
    /// The reason with rich text highlights; plain unless a blocker colours parts of it.
    /// </summary>
    public virtual string GetRichReason(Patient patient)
    {
        return GetReason(patient);
    }

    public abstract BlockerType GetBlockerType();
}
