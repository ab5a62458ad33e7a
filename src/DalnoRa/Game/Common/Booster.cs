/*
 * Base for tiles that act when a match includes them: Resolve returns the tile objects the action
 * reaches and ShowFx plays its effects, both empty here for subclasses to override. AddTile and
 * IsValidTile give overrides bounds-checked access to the scene's grid.
 */
using System.Collections.Generic;
using DalnoRa.Game.Scenes;
using UnityEngine;

namespace DalnoRa.Game.Common
{
    /// <summary>
    /// A booster is a tile that performs some kind of action when the user makes a match
    /// that includes it.
    /// </summary>
    public class Booster : TileEntity
    {
        public BoosterType type;    // The type of booster.

        /// <summary>
        /// Returns an empty list here, so a booster that doesn't override it affects no tiles.
        /// </summary>
        public virtual List<GameObject> Resolve(GameScene scene, int idx)
        {
            return new List<GameObject>();
        }

        public virtual void ShowFx(GamePools gamePools, GameScene scene, int idx)
        {
        }

        protected virtual void AddTile(List<GameObject> tiles, GameScene scene, int x, int y)
        {
            if (x < 0 || x >= scene.level.width || y < 0 || y >= scene.level.height)
            {
                return;
            }

            // Cells are stored row by row, so with width 9 the cell x=2, y=3 is at index 2 + 3*9 =
            // 29.
            var index = x + y * scene.level.width;
            var tileContentObject = scene.tileEntities[index];
            if (tileContentObject != null)
            {
                var block = tileContentObject.GetComponent<Block>();
                if (block != null)
                {
                    // Empty and collectable blocks are skipped, while any other entity, including
                    // non-block ones, is added once.
                    if (block.type == BlockType.Empty ||
                        block.type == BlockType.Collectable)
                    {
                        return;
                    }
                }

                if (tiles.Contains(tileContentObject))
                {
                    return;
                }

                tiles.Add(tileContentObject);
            }
        }

        protected bool IsValidTile(Level level, int x, int y)
        {
            return x >= 0 && x < level.width && y >= 0 && y < level.height;
        }
    }
}
