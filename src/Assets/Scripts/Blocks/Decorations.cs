/*
 * Adds window decorations to walls after the level grid exists. It masks solid grid cells and
 * platform rows. Inside each Wall it marks empty cells that stand on something and have clear
 * space above. It groups rows of such cells into horizontal runs, then fills each long run with
 * 7-cell window slots, leaving some slots blank at random.
 */
using UnityEngine;
using System.Collections.Generic;

//--------------------------------//

public class WindowDecoration : Decoration
{
	public Transform[] windowPrefabs;
	
	public override void CreateData(LevelManager manager)
	{
		if (!shouldCreate)
		{
			return;
		}

		Grid grid = manager.grid;
		bool[][] mask = new bool[grid.width][];
		
		for (int i = 0; i < mask.Length; i++)
		{
			mask[i] = new bool[grid.height];
			for (int j = 0; j < mask[i].Length; j++)
			{
				// A cell is masked when its grid orientation is anything but None.
				mask[i][j] = !(grid[new GridPoint(i, j)] == GridSpaceOrientation.None);
			}
		}
		
		PassthroughPlatform[] platforms = FindObjectsOfType<PassthroughPlatform>();
		
		for (int k = 0; k < platforms.Length; k++)
		{
			// Shifts the platform centre back to its leftmost cell. A platform masks a single row.
			GridPoint start = GridUtils.PointAtPosition(grid.width, grid.height, platforms[k].transform.position - new Vector3(platforms[k].width * 0.5f - 0.5f, 0, 0), false);
			
			for (int l = 0; l < platforms[k].width; l++)
			{
				int x = start.x + l;
				
				if (x >= grid.width || x < 0)
				{
					continue;
				}
				
				if (start.y >= grid.height || start.y < 0)
				{
					continue;
				}

				mask[x][start.y] = true;
			}
		}
		
		bool[][] mask2 = new bool[grid.width][];
		
		for (int i = 0; i < mask2.Length; i++)
		{
			mask2[i] = new bool[grid.height];
		}
		
		Wall[] walls = FindObjectsOfType<Wall>();
		
		for (int k = 0; k < walls.Length; k++)
		{
			GridPoint start = GridUtils.PointAtPosition(grid.width, grid.height, walls[k].transform.position - new Vector3(walls[k].width * 0.5f - 0.5f, walls[k].height * 0.5f - 0.5f, 0), false);
			
			for (int l = 0; l < walls[k].width; l++)
			{
				int x = start.x + l;
				
				// Only the lowest height-7 rows of a wall are tested, so the 8-cell clearance
				// check below starts inside the wall.
				for (int m = 0; m < walls[k].height - 7; m++)
				{
					int y = start.y + m;

					if (x >= grid.width || x < 0)
					{
						continue;
					}

					if (y >= grid.height || y < 0)
					{
						continue;
					}

					if (mask[x][y])
					{
						continue;
					}

					// A candidate must rest directly on a masked cell, except on row 0.
					if (y > 0 && !mask[x][y - 1])
					{
						continue;
					}
					
					bool available = true;
					
					// The eight cells from y upward must all be empty in the grid, and the first
					// seven must also be free of platforms.
					for (int i = 0; i < 8; i++)
					{
						if (y + i >= grid.height)
						{
							available = false;
							break;
						}
						
						if (grid[new GridPoint(x, y + i)] != GridSpaceOrientation.None)
						{
							available = false;
							break;
						}
						
						if (i < 7 && mask[x][y + i])
						{
							available = false;
							break;
						}
					}
					
					if (!available)
					{
						continue;
					}

					mask2[x][y] = true;
				}
			}
		}
		
		List<GridArea> areas = new List<GridArea>(30);
		
		for (int i = 0; i < grid.height; i++)
		{
			// w is run length minus one. So w >= 10 means at least 11 cells, and a run ending at
			// j-1 starts at j-w-1 and is recorded with width w.
			int w = -1;
			for (int j = 0; j < grid.width; j++)
			{
				if (mask2[j][i])
				{
					w++;
				}
				else
				{
					if (w >= 10)
					{
						GridArea area = new GridArea(new GridPoint(j - w - 1, i), w, 1);
					
						areas.Add(area);
					}

					w = -1;
				}
			}

			// A run that reaches the right edge is closed here, since no false cell ended it
			// inside the loop.
			if (w < 10)
			{
				continue;
			}
			
			GridArea area2 = new GridArea(new GridPoint(grid.width - w - 1, i), w, 1);
					
			areas.Add(area2);
		}


		Transform windows = new GameObject("windows").transform;

		for (int i = 0; i < areas.Count; i++)
		{
			GridArea area = areas[i];
			
			// For example, width 24 gives 3 slots with 3 cells left over. The first slot is offset
			// 3 + 1.5 = 4.5 and later ones follow every 7, splitting the remainder between both
			// ends.
			int w = area.width / 7;
			float rWidth = area.width - w * 7;
			Vector3 pos = GridUtils.PositionAtPoint(grid.width, grid.height, area.start);
			pos.x += 3.0f + rWidth * 0.5f;
			pos.y += 4.0f;
			pos.z = 9.5f;

			for (int n = 0; n < w; n++)
			{
				// 20% chance of a window being blank
				if (Random.Range(0, 5) == 0)
				{
					continue;
				}

				Transform window = Instantiate(windowPrefabs[Random.Range(0, windowPrefabs.Length)]) as Transform;
				window.position = pos + new Vector3(n * 7, 0, 0);
				window.parent = windows;
			}
		}
	}
	
	public override void Clear()
	{
	}
}
