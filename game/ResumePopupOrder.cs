// Sort order of the job résumé list.
public enum ResumePopupOrder
{
	Name,
	Diploma,
	Crown
}
