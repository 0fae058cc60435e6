/*
 * Widens the spacing between the characters of a UI Text by shifting each glyph's vertices in the
 * generated mesh.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
[AddComponentMenu("UI/Effects/TextSpacing")]
public class TextSpace : BaseMeshEffect
{
    public float _textSpacing = 1;
    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive() || vh.currentVertCount == 0)
        {
            return;
        }

        List<UIVertex> vertexlist = new List<UIVertex>();
        vh.GetUIVertexStream(vertexlist);
        int count = vh.currentIndexCount;
        // The vertex stream holds six vertices per glyph. Glyph n = i / 6 moves right by
        // _textSpacing * n, so the first glyph stays in place.
        for (int i = 6; i < count; i++)
        {
            UIVertex temp = vertexlist[i];
            temp.position += new Vector3(_textSpacing * (i / 6), 0, 0);
            vertexlist[i] = temp;
            // Stream slots 0, 1, 2 and 4 map to the quad's vertices 0, 1, 2 and 3. For example, i
            // = 10 is glyph 1, slot 4, and is written to vertex 7.
            if (i % 6 <= 2)
            {
                vh.SetUIVertex(temp, (i / 6) * 4 + i % 6);
            }
            if (i % 6 == 4)
            {
                vh.SetUIVertex(temp, (i / 6) * 4 + i % 6 - 1);
            }
        }
    }
}
