/*
 * Collapses three child sprites, Middle, BeginPivot and EndPivot, into a tk2d static sprite
 * batcher so they render as one batched mesh. build converts each child through FillBatchedSprite
 * and then calls the batcher's Build. FillBatchedSprite copies the shared sprite settings, then
 * the fields specific to the plain, tiled, sliced or clipped type, and destroys the source object.
 */
using System;
using UnityEngine;
/// <summary>
/// Batcher able to adapt to item changes
/// All tk2dt* sprite types are supported
/// </summary>
public class DynamicBatcher : MonoBehaviour
{
    /// <summary>
    /// Readonly internal batcher
    /// </summary>
    public tk2dStaticSpriteBatcher batcher;
 
    /// <summary>
    /// All three children must be present, because Transform.Find returns null for a missing child
    /// and the .gameObject access then throws. Each child is destroyed during conversion, so a
    /// later call finds none.
    /// </summary>
    public void build()
    {
        // Every child gets this same matrix, so all relative matrices end up in the batcher's
        // local space.
        Matrix4x4 batcherWorldToLocal = batcher.transform.worldToLocalMatrix;
 
        // Create batched sprite array
        batcher.batchedSprites = new tk2dBatchedSprite[3];
        
		batcher.batchedSprites[0] = FillBatchedSprite(transform.Find("Middle").gameObject, batcherWorldToLocal);
		batcher.batchedSprites[1] = FillBatchedSprite(transform.Find("BeginPivot").gameObject, batcherWorldToLocal);
		batcher.batchedSprites[2] = FillBatchedSprite(transform.Find("EndPivot").gameObject, batcherWorldToLocal);
        
        batcher.Build();
        }
		
		public tk2dBatchedSprite FillBatchedSprite(GameObject go, Matrix4x4 batcherWorldToLocal){
			
			tk2dBatchedSprite bspr = new tk2dBatchedSprite();
			
			tk2dSprite spr1 = go.GetComponent<tk2dSprite>();
        	tk2dTiledSprite spr2 = go.GetComponent<tk2dTiledSprite>();
        	tk2dSlicedSprite spr3 = go.GetComponent<tk2dSlicedSprite>();
        	tk2dClippedSprite spr4 = go.GetComponent<tk2dClippedSprite>();
        
        	tk2dBaseSprite ssprite = go.GetComponent<tk2dBaseSprite>();
		
	        bspr.spriteId = ssprite.spriteId;
	        bspr.spriteCollection = ssprite.Collection;
	        bspr.baseScale = ssprite.scale;
	        bspr.color = ssprite.color;
	        bspr.renderLayer = ssprite.SortingOrder;
	        bspr.position = go.transform.localPosition;
	        bspr.rotation = go.transform.localRotation;
	        // Maps the child's local space into batcher space. For example, with nothing rotated
	        // or scaled, a child at world x=5 under a batcher at world x=2 gets a translation of
	        // 3.
	        bspr.relativeMatrix = batcherWorldToLocal * go.transform.localToWorldMatrix;
	
	        if (ssprite.boxCollider != null)
	        {
	            bspr.BoxColliderOffsetZ = ssprite.boxCollider.center.z;
				bspr.BoxColliderExtentZ = ssprite.boxCollider.size.z * 0.5f;
	        }
	        else
	        {
	            // Without a box collider, the batched sprite gets a zero Z offset and a Z
	            // half-depth of 1.
	            bspr.BoxColliderOffsetZ = 0.0f;
	            bspr.BoxColliderExtentZ = 1.0f;
	        }
        	
        // The type is tested in this order; if none of the four components is found, bspr.type
        // keeps its default value.
        if (spr1) // tk2dSprite
        {
            bspr.type = tk2dBatchedSprite.Type.Sprite;
        }
        else if (spr2) // tk2dTiledSprite
        {
            bspr.type = tk2dBatchedSprite.Type.TiledSprite;
            bspr.Dimensions = spr2.dimensions;
			bspr.anchor = spr2.anchor;
            bspr.SetFlag(tk2dBatchedSprite.Flags.Sprite_CreateBoxCollider, spr2.CreateBoxCollider);
        }
        else if (spr3) // tk2dSlicedSprite
        {
            bspr.type = tk2dBatchedSprite.Type.SlicedSprite;
            bspr.Dimensions = spr3.dimensions;
			bspr.anchor = spr3.anchor;
            bspr.SetFlag(tk2dBatchedSprite.Flags.Sprite_CreateBoxCollider, spr3.CreateBoxCollider);
            bspr.SetFlag(tk2dBatchedSprite.Flags.SlicedSprite_BorderOnly, spr3.BorderOnly);
			bspr.SlicedSpriteBorderBottomLeft = new Vector2( spr3.borderLeft, spr3.borderBottom );
            bspr.SlicedSpriteBorderTopRight = new Vector2( spr3.borderRight, spr3.borderTop );
        }
        else if (spr4) // tk2dClippedSprite
        {
            bspr.type = tk2dBatchedSprite.Type.ClippedSprite;
			bspr.ClippedSpriteRegionBottomLeft = spr4.clipBottomLeft;
            bspr.ClippedSpriteRegionTopRight = spr4.clipTopRight;
            bspr.SetFlag(tk2dBatchedSprite.Flags.Sprite_CreateBoxCollider, spr4.CreateBoxCollider);
        }
          
		// The source is destroyed once its settings are copied, so from then on only the batcher
		// draws it.
		Destroy(go);
		return bspr;
		
	}
}
