/*
 * UI mesh effect that tints each vertex between bottomColor and topColor by its height. It first
 * scans the vertex stream for the lowest and highest y, then sets every vertex color from its
 * relative position in that range.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Gradient")]
public class GradientEffect : BaseMeshEffect {
	
	public Color32 topColor = Color.white;
	public Color32 bottomColor = Color.black;

	public override void ModifyMesh (VertexHelper helper) {
		if(!IsActive() || helper.currentVertCount == 0)
			return;
		List<UIVertex> vertexes = new List<UIVertex>();
		helper.GetUIVertexStream(vertexes);
		
		float bottomY,topY;
		bottomY = vertexes[0].position.y;
		topY = vertexes[0].position.y;
		
		for(int i = 1; i < vertexes.Count; i++) {
			float y = vertexes[i].position.y;
			if(y > topY) {
				topY = y;
			}
			else if(y < bottomY) {
				bottomY = y;
			}
		}
		
		
		float uiElementHeight = topY - bottomY;
		
		UIVertex uiVertex = new UIVertex();
		for(int i = 0; i < helper.currentVertCount; i++) {
			helper.PopulateUIVertex(ref uiVertex, i);
			// For example, with bottomY 0 and topY 40, a vertex at y 10 gets t 0.25, a quarter of
			// the way from bottomColor to topColor.
			uiVertex.color = Color32.Lerp(bottomColor, topColor, (uiVertex.position.y - bottomY) / uiElementHeight);
			helper.SetUIVertex(uiVertex, i);
		}
	}
}
