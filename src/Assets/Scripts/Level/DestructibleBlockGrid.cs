/*
 * Keeps which cells of a level hold destructible blocks in a Grid that is read from and written to
 * a binary stream. Initialize must run before StartTurn or Rewind, because it creates one block
 * per filled cell and the per-cell flag array. StartTurn records which blocks are already broken,
 * and Rewind restores exactly that state.
 */
using System;
using System.IO;
using UnityEngine;

// The cells of a level holding destructible blocks, stored like the level's grid. In play each cell gets a block;
// a turn's broken blocks come back on a rewind.
[Serializable]
public class DestructibleBlockGrid
{
  [SerializeField]
  protected Grid _grid;

  protected DestructibleBlock[] _blocks;
  /// <summary>
  /// This is indexed like the grid's cells and records whether each block was broken when the turn
  /// began.
  /// </summary>
  protected bool[] _turnDestroyed;

  public DestructibleBlockGrid(BinaryReader reader)
  {
    _grid = new Grid(reader);
  }

  public void Serialize(BinaryWriter writer)
  {
    _grid.Serialize(writer);
  }

  public void Initialize(DestructibleBlock prefab, BlockCollection normal, BlockCollection destroyed)
  {
    GameObject parent = new GameObject("destructible_blocks");
    parent.AddComponent<DestructibleBlocks>();

    GridSpaceOrientation[] spaces = _grid.gridSpaces;
    _blocks = new DestructibleBlock[spaces.Length];
    _turnDestroyed = new bool[spaces.Length];
    for (int i = 0; i < spaces.Length; i++)
    {
      // A cell of orientation None gets no block and keeps a null entry, which StartTurn and
      // Rewind skip.
      if (spaces[i] == GridSpaceOrientation.None)
      {
        continue;
      }

      DestructibleBlock b = (DestructibleBlock)UnityEngine.Object.Instantiate(prefab, GridUtils.PositionAtIndex(_grid.width, _grid.height, i, _grid.scale), Quaternion.identity);
      b.transform.parent = parent.transform;
      // The block takes random normal and destroyed meshes from the collections, chosen by its
      // cell's orientation.
      b.Initialize(normal[spaces[i]].randomBlock, destroyed[spaces[i]].randomBlock);
      _blocks[i] = b;
    }
  }

  public void StartTurn()
  {
    for (int i = 0; i < _blocks.Length; i++)
    {
      _turnDestroyed[i] = _blocks[i] != null && _blocks[i].destroyed;
    }
  }

  public void Rewind()
  {
    for (int i = 0; i < _blocks.Length; i++)
    {
      // Only blocks whose state changed this turn are reset: a block broken this turn comes back,
      // and one broken earlier stays broken.
      if (_blocks[i] != null && _blocks[i].destroyed != _turnDestroyed[i])
      {
        _blocks[i].SetDestroyed(_turnDestroyed[i]);
      }
    }
  }

  public void MoveSelection(GridSelection from, GridSelection to, bool dupe)
  {
    _grid.MoveSelection(from, to, dupe);
  }

  public void RemoveSections(int[] sections, int sectionWidth)
  {
    _grid.RemoveSections(sections, sectionWidth);
  }
}
