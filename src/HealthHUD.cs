/*
 * Shows a Health component's health as a row of HealthIcon objects. Start builds one icon per
 * point of max health and fills them all. Each damage event then moves _hudCurrentHealthIndex one
 * icon at a time toward health minus one, emptying the icon at the index before stepping down or
 * filling it before stepping up. For example, 5 icons at index 4 with health 3 empty icons 4 and
 * 3, ending at index 2.
 */
using System.Collections.Generic;
using UnityEngine;

public class HealthHUD : MonoBehaviour
{
    #region Serialized Fields

    [SerializeField] private Health _playerHealthComponent;
    [SerializeField] private HealthIcon _healthIconPrefab;

    #endregion

    #region Private Fields

    private List<HealthIcon> _healthIcons = new List<HealthIcon>();
    /// <summary>
    /// Index of the last icon counted as full; UpdateHUDToFullHealth sets it to the top.
    /// </summary>
    private int _hudCurrentHealthIndex;

    #endregion

    #region Monobehaviour methods

    private void Start()
    {
        _playerHealthComponent.OnTookDamage += PlayerHealthComponent_OnTookDamage;

        UpdateHUD(_playerHealthComponent.GetMaxHealth());
    }

    #endregion

    #region Event Handling

    private void PlayerHealthComponent_OnTookDamage(int currentHealth)
    {
        UpdateHUD(currentHealth);
    }

    #endregion

    #region HUD Methods

    private void UpdateHUD(int currentHealth)
    {
        while (currentHealth > _healthIcons.Count)
        {
            AddIcon();

            // Runs once the icon count reaches health, filling every icon.
            if (currentHealth == _healthIcons.Count)
            {
                UpdateHUDToFullHealth();
            }
        }

        while (currentHealth - 1 != _hudCurrentHealthIndex)
        {
            UpdateHUDIconsState(currentHealth - 1);
        }
    }

    private void AddIcon()
    {
        var healthIcon = Instantiate(_healthIconPrefab, transform);
        _healthIcons.Add(healthIcon);
    }

    private void UpdateHUDToFullHealth()
    {
        foreach (var heartIcon in _healthIcons)
        {
            heartIcon.FillIcon();
        }

        _hudCurrentHealthIndex = _healthIcons.Count - 1;
    }

    private void UpdateHUDIconsState(int targetIndex)
    {
        var targetIcon = _healthIcons[_hudCurrentHealthIndex];

        if (targetIndex < _hudCurrentHealthIndex)
        {
            targetIcon.EmptyIcon();
            _hudCurrentHealthIndex--;
            return;
        }

        if (targetIndex > _hudCurrentHealthIndex)
        {
            targetIcon.FillIcon();
            _hudCurrentHealthIndex++;
        }
    }

    #endregion
}
