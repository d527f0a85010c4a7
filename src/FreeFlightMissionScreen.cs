/*
 * Lists a spot's free-flight objectives as numbered text lines and reports the one picked by index
 * through EventMissionSelected. SetUpList must run before SelectMission, because each pick indexes
 * the list that SetUpList stores.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The window listing a spot's objectives; SelectMission(index) picks one.
/// </summary>
public class FreeFlightMissionScreen : MonoBehaviour
{
    [SerializeField]
    private UILabel _list;

    public Action<FreeFlightObjective> EventMissionSelected;

    private List<FreeFlightObjective> _objectives;

    private void Awake()
    {
        HideWindow();
    }

    public void ShowWindow(bool show)
    {
        gameObject.SetActive(show);
    }

    public void HideWindow()
    {
        gameObject.SetActive(false);
    }

    public void SetUpList(List<FreeFlightObjective> list)
    {
        _objectives = list;
        string text = "";
        for (int i = 0; i < list.Count; i++)
        {
            // Numbering starts at 0, for example "0. <description> +300", so the shown number is
            // the index that SelectMission expects.
            text += i + ". " + list[i].Description + " +" + list[i].GetReward() + "\n";
        }
        _list.text = text;
    }

    public void SelectMission(int index)
    {
        EventMissionSelected?.Invoke(_objectives[index]);
    }
}
