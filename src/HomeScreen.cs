/*
 * Home screen whose description label is set from outside.
 */
using UnityEngine;

public class HomeScreen : UIScreen
{
    [SerializeField]
    private UILabel _descriptionLabel;

    public void SetLocationDescription(string description)
    {
        _descriptionLabel.text = description;
    }
}
