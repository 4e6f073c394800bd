/*
 * Draws light sprites into the lightmap with immediate-mode GL triangles, using three variants.
 * Pass batches consecutive sprites that share a texture, Simple draws one sprite per GL batch, and
 * Script draws a scriptable sprite with the additive material. Each variant skips sprites that
 * lack a sprite or lie outside the camera, places them relative to the camera, and then hands the
 * mesh to the shared sprite drawing routines.
 */
using UnityEngine;
using UnityEngine.Rendering;
using FunkyCode.Utilities;

namespace FunkyCode.Rendering.Lightmap
{
	public static class LightSprite
	{
		public static class Pass
		{
			/// <summary>
			/// Texture of the GL batch that is currently open; it is shared across Draw calls so
			/// that a triangle batch can span several sprites.
			/// </summary>
			public static Texture2D currentTexture;

			public static void Draw(LightSprite2D id, Camera camera)
			{
				if (!id.GetSprite())
				{
					return;
				}

				if (id.InCamera(camera) == false)
				{
					return;
				}

				Material material = Lighting2D.Materials.GetLightSprite();

				if (!material)
				{
					return;
				}

				Sprite sprite = id.GetSprite();

				if (!sprite)
				{
					return;
				}

				Texture2D tex = sprite.texture;

				if (!tex)
				{
					return;
				}
				
				// A new texture ends the previous batch, if there is one, and starts another.
				// Sprites with the same texture append to the open batch, which this method never
				// ends.
				if (tex != currentTexture)
				{
					if (currentTexture != null)
					{
						GL.End();
					}
					
					currentTexture = tex;
					material.mainTexture = currentTexture;
					
					material.SetPass(0);
					GL.Begin(GL.TRIANGLES);
				}

				Vector2 position = LightingPosition.GetPosition2D(id.transform.position);
				// Positions are camera-relative: a sprite at (10,5) with the camera at (4,2) gives
				// (6,3).
				position -= LightingPosition.GetPosition2D(camera.transform.position);

				Vector2 scale = LightingPosition.GetPosition2D(id.transform.lossyScale);
				scale.x *= id.lightSpriteTransform.scale.x;
				scale.y *= id.lightSpriteTransform.scale.y;
				
				float rotation = id.lightSpriteTransform.rotation;
				// The sprite's own rotation is used, plus the object's z rotation when
				// applyRotation is set.
				if (id.lightSpriteTransform.applyRotation)
				{
					rotation += id.transform.rotation.eulerAngles.z;
				}

				// The aspect ratio is width over height, so a 256x128 texture gives 2.
				float spriteDimensions = (float)tex.width / (float)tex.height;

				float isMask = (id.type == LightSprite2D.Type.Mask) ? 1 : 0;

				float glowSize = (id.glowMode.enable) ? id.glowMode.glowRadius : 0f;

				GLExtended.color = id.color;
				// Texture channel 1 carries the glow radius, the aspect ratio and the mask flag as
				// per-vertex data for the material.
				GL.MultiTexCoord3(1, glowSize, spriteDimensions, isMask);

				FunkyCode.Rendering.Universal.Sprite.MultiPass.Draw(id.spriteMeshObject, id.spriteRenderer, position + id.lightSpriteTransform.position, scale, rotation);

			}
		}

		public static class Script
		{
			public static void DrawScriptable(FunkyCode.Scriptable.LightSprite2D id, Camera camera)
			{
				if (!id.Sprite)
				{
					return;
				}

				if (id.InCamera(camera) == false)
				{
					return;
				}

				Vector2 position = id.Position;
				position.x -= camera.transform.position.x;
				position.y -= camera.transform.position.y;

				Vector2 scale = id.Scale;

				float rotation = id.Rotation;

				Material mat = Lighting2D.Materials.GetAdditive();

				mat.mainTexture = id.Sprite.texture;

				VirtualSpriteRenderer spriteRenderer = new VirtualSpriteRenderer();
				spriteRenderer.sprite = id.Sprite;
				
				// The RGB values are halved and alpha is kept, so (1, 0.8, 0.4, 1) becomes (0.5,
				// 0.4, 0.2, 1).
				GLExtended.color = new Color(id.Color.r * 0.5f, id.Color.g * 0.5f, id.Color.b * 0.5f, id.Color.a);

				mat.SetPass(0);

				GL.Begin(GL.TRIANGLES);

				Rendering.Universal.Sprite.Pass.Draw(id.spriteMeshObject, spriteRenderer, position, scale, rotation);

				GL.End();

				// The material's texture is cleared once the batch has ended.
				mat.mainTexture = null;
			}
		}

		public static class Simple
		{
			public static void Draw(LightSprite2D id, Camera camera)
			{
				if (!id.GetSprite())
				{
					return;
				}

				if (id.InCamera(camera) == false)
				{
					return;
				}

				Material material = Lighting2D.Materials.GetLightSprite();

				if (!material)
				{
					return;
				}

				Vector2 position = LightingPosition.GetPosition2D(id.transform.position);
				position -= LightingPosition.GetPosition2D(camera.transform.position);

				Vector2 scale = LightingPosition.GetPosition2D(id.transform.lossyScale);
				scale.x *= id.lightSpriteTransform.scale.x;
				scale.y *= id.lightSpriteTransform.scale.y;

				float rotation = id.lightSpriteTransform.rotation;
				if (id.lightSpriteTransform.applyRotation)
				{
					rotation += id.transform.rotation.eulerAngles.z;
				}

				Sprite sprite = id.GetSprite();

				if (sprite == null)
				{
					return;
				}

				Texture2D tex = sprite.texture;
				if (tex == null)
				{
					return;
				}

				float spriteDimensions = (float)tex.width / (float)tex.height;

				float isMask = (id.type == LightSprite2D.Type.Mask) ? 1 : 0;

				float glowSize = (id.glowMode.enable) ? id.glowMode.glowRadius : 0f;

				material.mainTexture = tex;

				material.SetPass(0);

				// Unlike Pass, each call opens and ends its own batch, so it never touches
				// currentTexture.
				GL.Begin(GL.TRIANGLES);

				GLExtended.color = id.color;
				GL.MultiTexCoord3(1, glowSize, spriteDimensions, isMask);

				FunkyCode.Rendering.Universal.Sprite.MultiPass.Draw(id.spriteMeshObject, id.spriteRenderer, position + id.lightSpriteTransform.position, scale, rotation);

				GL.End();

				material.mainTexture = null;

			}
		}
	}
}
