/*
 * Picks positions for things moving inside a room and keeps them within the room's bounds, shrunk
 * by a sprite offset.
 */
using UnityEngine;

namespace InGame.RoomLevel
{
    public static class RoomPositionUtils
    {
        public static Vector3 PickPositionToMoveInsideRoom(Vector3 originalPos, Vector3 spriteOffset, Bounds roomBounds)
        {
            var cornerPositions = new[]
            {
                Vector3.down, Vector3.up, Vector3.left, Vector3.right,
                Vector3.up + Vector3.left, Vector3.up + Vector3.right, Vector3.down + Vector3.left, Vector3.down + Vector3.right
            };
            // Uses one of eight directions times 0.5 to 1, so a straight step is 0.5 to 1 and a
            // diagonal step can reach about 1.41.
            Vector3 pos = originalPos + cornerPositions[Random.Range(0, cornerPositions.Length)] * Random.Range(.5f, 1);
            // Bounds is a struct, so shrinking this copy leaves the caller's bounds unchanged;
            // each side moves in by half the offset.
            roomBounds.size -= spriteOffset;
            
            return !roomBounds.Contains(pos) ? roomBounds.ClosestPoint(pos) : pos;
        }

        public static Vector3 PickRandomPositionInsideRoom(Bounds roomBounds, Vector3 spriteOffset)
        {
            roomBounds.size -= spriteOffset;
            return new Vector3(Random.Range(roomBounds.min.x, roomBounds.max.x),
                Random.Range(roomBounds.min.y, roomBounds.max.y), -1);
        }
    }
}
