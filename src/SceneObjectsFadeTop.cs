/*
 * Fades this object's sprite so units and hovered cells near the grid obstacles under the same
 * parent stay visible. At combat start it gathers those obstacles that have a hex. A unit entering
 * a cell directly up-left or up-right of one fades the sprite to alpha 0.45. Leaving restores full
 * opacity only when no such cell still holds a unit. Hovering within 200 units of an obstacle hex
 * fades to 0.4, and exiting the hover undoes only that exact 0.4 fade.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneObjectsFadeTop : MonoBehaviour
{
    public SpriteRenderer Top;
    List<CombatGridObstacle> Obstacles = new List<CombatGridObstacle>();

    private void Start()
    {
        // Replaces any inspector value with this object's own SpriteRenderer.
        Top = GetComponent<SpriteRenderer>();
    }

    public void OnEnable()
    {
        EventManager.Instance.OnEnterCombatCellEvent += Instance_OnEnterCombatCellEvent;
        EventManager.Instance.OnExitCombatCellEvent += Instance_OnExitCombatCellEvent;
        EventManager.Instance.OnCombatStart += Instance_OnCombatStart;
        EventManager.Instance.OnMouseOverCombatCell += Instance_OnMouseOverCombatCell;
        EventManager.Instance.OnMouseExitCombatCell += Instance_OnMouseExitCombatCell;
    }

    public void OnDisable()
    {
        EventManager.Instance.OnEnterCombatCellEvent -= Instance_OnEnterCombatCellEvent;
        EventManager.Instance.OnExitCombatCellEvent -= Instance_OnExitCombatCellEvent;
        EventManager.Instance.OnCombatStart -= Instance_OnCombatStart;
        EventManager.Instance.OnMouseOverCombatCell -= Instance_OnMouseOverCombatCell;
        EventManager.Instance.OnMouseExitCombatCell -= Instance_OnMouseExitCombatCell;
    }

    /// <summary>
    /// The exact 0.4 check lets hover-out undo only the hover fade, not the 0.45 fade set by units.
    /// </summary>
    private void Instance_OnMouseExitCombatCell(Cell cell)
    {
        if (Top.color.a == 0.4f)
        {
            Top.color = new Color(1, 1, 1, 1); 
        }
    }

    private void Instance_OnMouseOverCombatCell(Cell cell)
    {
        if (Obstacles != null)
        {
            // Hover fades only a fully opaque sprite, and the distance compares 2D positions,
            // dropping z.
            if (Top.color.a == 1)
            {
                foreach (var o in Obstacles)
                {
                    if (Vector2.Distance(cell.transform.position, o.Hex.transform.position) < 200f)
                    {
                        Top.color = new Color(1, 1, 1, 0.4f);
                        break;
                    }
                }
            }
        }
    }

    private void Instance_OnCombatStart()
    {
        // GetComponentsInChildren on the parent includes obstacles on this object, its siblings
        // and their children. Those without a hex are dropped because every later check reads Hex.
        Obstacles = new List<CombatGridObstacle>(transform.parent.GetComponentsInChildren<CombatGridObstacle>());
        Obstacles.RemoveAll(d => d.Hex == null);

        bool isBlocked = false;
        foreach (CombatGridObstacle obstacle in Obstacles)
        {
            var top = obstacle.Hex.GetCelInDirection(HexDirection.UP_LEFT);
            if (top != null && top.Unit != null)
            {
                isBlocked = true;
                break;
            }
            top = obstacle.Hex.GetCelInDirection(HexDirection.UP_RIGHT);
            if (top != null && top.Unit != null)
            {
                isBlocked = true;
                break;
            }
        }
        if (isBlocked)
        {
            Top.color = new Color(Top.color.r, Top.color.g, Top.color.b, 0.45f);
        }
    }

    private void Instance_OnExitCombatCellEvent(Cell cell, BaseClass obj)
    {
        // The first pass asks whether the exited cell is above any obstacle. The second pass asks
        // whether any other such cell still holds a unit. The sprite becomes opaque again only
        // when the first answer is yes and the second is no. For example, if a unit leaves A's
        // up-left cell while another stands up-right of B, the fade stays.
        bool isBlocked = false;

        if (Obstacles != null)
        {
            foreach (CombatGridObstacle obstacle in Obstacles)
            {
                if (obstacle != null)
                {
                    Cell top = obstacle.Hex.GetCelInDirection(HexDirection.UP_LEFT);
                    if (top != null && top == cell)
                    {
                        isBlocked = true;
                        break;
                    }
                    top = obstacle.Hex.GetCelInDirection(HexDirection.UP_RIGHT);
                    if (top != null && top == cell)
                    {
                        isBlocked = true;
                        break;
                    }
                }
            }

            if (isBlocked)
            {
                foreach (CombatGridObstacle obstacle in Obstacles)
                {
                    if (obstacle != null)
                    {
                        var top = obstacle.Hex.GetCelInDirection(HexDirection.UP_LEFT);
                        if (top != null)
                        {
                            if (top == cell)
                            {
                                // When an obstacle's up-left cell is the exited cell, its up-right
                                // cell is skipped for that obstacle.
                                continue;
                            }
                            if (top.Unit != null)
                            {
                                isBlocked = false;
                                break;
                            }
                        }
                        
                        top = obstacle.Hex.GetCelInDirection(HexDirection.UP_RIGHT);
                        if (top != null && top != cell && top.Unit != null)
                        {
                            isBlocked = false;
                            break;
                        }
                    }
                }
            }
            if (isBlocked)
            {
                // Only alpha changes; the tint's RGB is kept.
                Top.color = new Color(Top.color.r, Top.color.g, Top.color.b, 1);
            }
        }
    }

    private void Instance_OnEnterCombatCellEvent(Cell cell, BaseClass obj)
    {
        // Any entry into a cell above an obstacle fades the sprite, whichever object entered.
        bool isBlocked = false;
        if (Obstacles != null)
        {
            foreach (CombatGridObstacle obstacle in Obstacles)
            {
                if (obstacle != null)
                {
                    Cell top = obstacle.Hex.GetCelInDirection(HexDirection.UP_LEFT);
                    if (top != null && top == cell)
                    {
                        isBlocked = true;
                        break;
                    }
                    top = obstacle.Hex.GetCelInDirection(HexDirection.UP_RIGHT);
                    if (top != null && top == cell)
                    {
                        isBlocked = true;
                        break;
                    }
                }
            }
            if (isBlocked)
            {
                Top.color = new Color(Top.color.r, Top.color.g, Top.color.b, 0.45f);
            }
        }
    }
}
