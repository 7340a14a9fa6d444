/*
 * A lazily created single instance keeps at most one timed comment per patient. Setting a
 * thought's text replaces any earlier comment and restarts its ten seconds, and each UpdateStep
 * counts every comment down by the step's time. Init empties the table.
 */
using System.Collections.Generic;

/*
 * What each patient last said: the text of his latest thought, kept for a while and then
 * forgotten, and dropped with the patient when he is removed.
 */
public class PatientCommentManager
{
    private class PatientComment
    {
        public string Text;
        public float TimeLeft;
    }

    private static PatientCommentManager instance = null;

    public static PatientCommentManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PatientCommentManager();
            }
            return instance;
        }
    }

    // Seconds a comment is kept.
    private const float CommentDuration = 10f;

    private readonly Dictionary<Patient, PatientComment> comments = new Dictionary<Patient, PatientComment>();

    /// <summary>
    /// Expired keys are gathered here during the loop and removed after it, since removing from a
    /// Dictionary while enumerating it throws.
    /// </summary>
    private readonly List<Patient> expiredComments = new List<Patient>();

    public void Init()
    {
        comments.Clear();
    }

    public void UpdateStep(float deltaTime)
    {
        foreach (KeyValuePair<Patient, PatientComment> entry in comments)
        {
            entry.Value.TimeLeft -= deltaTime;
            // A comment set to 10 seconds and stepped by 0.5 expires on the 20th step, when
            // TimeLeft reaches exactly 0.
            if (entry.Value.TimeLeft <= 0f)
            {
                expiredComments.Add(entry.Key);
            }
        }
        for (int i = 0; i < expiredComments.Count; i++)
        {
            comments.Remove(expiredComments[i]);
        }
        // Cleared so the reused list starts empty on the next step.
        expiredComments.Clear();
    }

    public void SetPatientThoughtComment(Patient patient, ThoughtType thoughtType)
    {
        PatientThoughtManager.PatientThoughtDefinition thought = PatientThoughtManager.GetPatientThought(thoughtType);
        // When no definition is found, the patient's current comment, if any, stays as it was.
        if (thought == null)
        {
            return;
        }
        comments[patient] = new PatientComment { Text = thought.PatientString, TimeLeft = CommentDuration };
    }

    public void RemovePatientComment(Patient patient)
    {
        comments.Remove(patient);
    }
}
