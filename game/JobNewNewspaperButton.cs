/*
 * Passes a click on this object to the news controller, which charges tickets for a fresh
 * newspaper.
 */
using UnityEngine;

public class JobNewNewspaperButton : MonoBehaviour
{
    public JobNewsController Newspaper;

    void Clicked()
    {
        Newspaper.GetNewNewspaper();
    }
}
