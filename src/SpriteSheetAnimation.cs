/*
 * Plays frame-based animations on a mesh by rewriting its UVs, with the material's texture scale
 * set to one cell of a grid parsed from each atlas texture name. Play queues animation names with
 * optional end callbacks. Update advances one frame whenever speed-scaled time reaches frameSpeed.
 * At each boundary, loop or clamp handling fires the ended animation's callback and starts the
 * next queued one. It also mirrors, rotates and offsets the sprite transform and forwards
 * visibility messages.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteSheetAnimation : MonoBehaviour
{
    public Material[] AtlasList;
    public float Speed = 1.0f;
    public int sheetRows;
    public int sheetCols;
    public bool UseFirstAnimOnAwake = false;
    public GameObject onBecameVisibleTarget;

    public List<AnimationDefinition> Animations;
    AnimationDefinition currentAnimation;
    float currentAnimTime = 0.0f;
    int currentAnimationFrame;
    float currentSpeed;
    /// <summary>
    /// Seconds per frame at an effective speed of 1: 0.04 s gives 25 frames per second, and speed 2
    /// halves the interval.
    /// </summary>
    float frameSpeed = 0.04f;
    
    Vector2 currentOffset;
    Vector2[] uvs;
    Mesh mesh;

    /// <summary>
    /// Play fills animList and callBackList together; an animation is dequeued when it starts and
    /// its callback when it ends, so the callback queue's head belongs to the playing animation.
    /// </summary>
    Queue<string> animList = new Queue<string>();
    Queue<OnAnimationEndCallback> callBackList = new Queue<OnAnimationEndCallback>();

    private int[] atlasesCols;
    private int[] atlasesRows;

    private Vector3 _originalLocalPosition = Vector3.zero;

    private float _spriteOrientation = 1f;

    private bool bPause;

    void Awake()
    {
        currentOffset = new Vector2();
        currentAnimation = null;
        currentSpeed = Speed;

		// Extract cols and rows from texture name
		string texturename = renderer.sharedMaterial.mainTexture.name;
		// The grid comes from the last seven characters of the name: for a suffix like 008-004,
		// characters 0-2 give 8 columns and characters 4-6 give 4 rows, while character 3 is
		// ignored.
		texturename = texturename.Substring(texturename.Length - 7);

        try {
			sheetCols = int.Parse(texturename.Substring(0, 3));
			sheetRows = int.Parse(texturename.Substring(4, 3));
            // A texture scale of (1/cols, 1/rows), e.g. (0.125, 0.25), makes one UV unit span one
            // cell, so UVs can be set in whole cell coordinates.
            renderer.sharedMaterial.SetTextureScale("_MainTex", new Vector2(1.0f / sheetCols, 1.0f / sheetRows));
        } catch {
            Debug.Log("Hay que corregir el atlas " + renderer.material.mainTexture.name);
            Debug.Break();
        }

        if (sheetCols <= 0 || sheetRows <= 0) {
            Debug.Log("Hay que corregir el atlas " + renderer.material.mainTexture.name);
            Debug.Break();
        }

        // The mesh must be fetched before the optional first Play below, since that call writes
        // mesh.uv.
        mesh = GetComponent<MeshFilter>().mesh;

        atlasesCols = new int[AtlasList.Length];
        atlasesRows = new int[AtlasList.Length];
        SetAtlasesColsAndRows();

        if (UseFirstAnimOnAwake)
        {
            Play(Animations[0].Name, null, true);
        }

        ChangeOriginalLocalPosition(transform.localPosition);
    }

    public void SetAtlasesColsAndRows() {
        for (int i = 0; i < AtlasList.Length; ++i) {

            // Empty atlas slots are skipped, leaving their column and row counts at zero.
            if (AtlasList[i] == null) {
                continue;
            }

            string texturename = AtlasList[i].mainTexture.name;
            texturename = texturename.Substring(texturename.Length - 7);

            try {
                atlasesCols[i] = int.Parse(texturename.Substring(0, 3));
                atlasesRows[i] = int.Parse(texturename.Substring(4, 3));
            } catch {
                Debug.Log("Hay que corregir el atlas " + AtlasList[i].mainTexture.name);
                Debug.Break();
            }

            if (atlasesCols[i] <= 0 || atlasesRows[i] <= 0) {
                Debug.Log("Hay que corregir el atlas " + AtlasList[i].mainTexture.name);
                Debug.Break();
            }
        }
    }

    public void ChangeOriginalLocalPosition(Vector3 position)
    {
        _originalLocalPosition = position;
    }

    public void SetDirection(float fDirection)
    {
        Vector3 localScale = transform.localScale;
        // The x scale becomes fDirection times its magnitude, so -1 mirrors and 1 restores; the
        // value is stored so RotateSprite mirrors its angle too.
        localScale.x = fDirection * Mathf.Abs(localScale.x);
        transform.localScale = localScale;
        _spriteOrientation = fDirection;
    }

    public void RotateSprite(float fRotationAngle, bool bRotateFromFeet, float feetToGroundDistance)
    {
        // Resetting first makes each call set an absolute pose instead of adding to the previous
        // one.
        transform.localPosition = _originalLocalPosition;
        transform.localRotation = Quaternion.identity;

        if (bRotateFromFeet)
        {
            // Rotamos desde los pies: rotación en su eje Z (vector normal de z), moviendo previamente el
            // centro del mesh a su pivote natural para que rote desde los pies y recolocándolo después
            if (fRotationAngle != 0.0f)
            {
                // Moves back by the original offset along the sprite's own axes, rotates, then
                // moves forward along the rotated axes, so the sprite swings around the point that
                // offset is measured from.
                transform.Translate(-_originalLocalPosition, transform);
                transform.Rotate(new Vector3(0.0f, 0.0f, fRotationAngle * _spriteOrientation));
                transform.Translate(_originalLocalPosition, transform);
            }
        }
        else
        {
            // Mantenemos el pivote en el centro del mesh
            transform.Rotate(new Vector3(0.0f, 0.0f, fRotationAngle * _spriteOrientation));
        }
        
        if (feetToGroundDistance != 0.0f)
        {
            // Movemos el mesh lo necesario para que sus pies estén apoyados en el suelo
            transform.Translate(new Vector3(0.0f, -feetToGroundDistance, 0.0f));
        }

    }

    public void Pause(bool bPause)
    {
        this.bPause = bPause;
    }

    void Update()
    {
        if (bPause)
        {
            return;
        }

        // The absolute speed drives timing, so reversed animations advance too; their direction
        // comes from the sign in updateAnimation.
        currentAnimTime += Mathf.Abs(currentSpeed) * Time.deltaTime;

        // At most one frame advances per Update, since updateAnimation resets the accumulated time
        // to zero.
        if (currentAnimTime >= frameSpeed)
            updateAnimation();
    }

    void updateAnimation()
    {
        if (currentAnimation != null)
        {
            currentAnimationFrame += (int)Mathf.Sign(currentSpeed);
            currentAnimTime = 0.0f;

            switch (currentAnimation.Mode)
            {
                case SpriteAnimMode.Loop:
                    loopAnim();
                    break;
                case SpriteAnimMode.Clamp:
                    clampAnim();
                    break;
                default:
                    break;
            }
        }
    }

    void loopAnim()
    {
        if (currentSpeed > 0)
        {
            // Past the last frame, the ended animation's callback fires; then the next queued
            // animation starts, or the frame wraps to StartFrame.
            if (currentAnimationFrame > currentAnimation.EndFrame)
            {
                if (callBackList.Count > 0) sendCallBack(callBackList.Dequeue());

                if (animList.Count > 0)
                    playNextAnim();
                else
                    currentAnimationFrame = currentAnimation.StartFrame;
            }
        }
        else
        {
            if (currentAnimationFrame < currentAnimation.StartFrame)
            {
                if (callBackList.Count > 0) sendCallBack(callBackList.Dequeue());

                if (animList.Count > 0)
                    playNextAnim();
                else
                    currentAnimationFrame = currentAnimation.EndFrame;
            }
        }

        updateTextureOffset();
    }

    void clampAnim()
    {
        if (currentSpeed > 0)
        {
            // With nothing queued, a clamped animation stops updating UVs once past EndFrame, so
            // its last frame stays shown; a later queued Play starts on the next tick.
            if (currentAnimationFrame > currentAnimation.EndFrame)
            {
                if (callBackList.Count > 0) sendCallBack(callBackList.Dequeue());
                if (animList.Count > 0)
                {
                    playNextAnim();
                    updateTextureOffset();
                }
            }
            else
                updateTextureOffset();
        }
        else
        {
            if (currentAnimationFrame < currentAnimation.StartFrame)
            {
                if (callBackList.Count > 0) sendCallBack(callBackList.Dequeue());
                if (animList.Count > 0)
                {
                    playNextAnim();
                    updateTextureOffset();
                }
            }
            else
                updateTextureOffset();
        }  
    }

    void updateTextureOffset()
    {
		// UV work is skipped while the renderer is invisible, except on the start frame, so a
		// newly started animation still gets its first frame.
		if (renderer.isVisible || currentAnimationFrame == currentAnimation.StartFrame) {


            // Be sure frame we are using is in bounds
            int currentFrame = currentAnimationFrame;

            if (currentFrame < currentAnimation.StartFrame)
            {
                currentFrame = currentAnimation.StartFrame;
            }

            if (currentFrame > currentAnimation.EndFrame)
            {
                currentFrame = currentAnimation.EndFrame;
            }

            try {
                // Frames run left to right from the top row: with 8 columns and 4 rows, frame 10
                // gives x = 2 and y = 4 - 1 - 1 = 2.
                currentOffset.y = sheetRows - 1 - currentFrame / sheetCols;
            } catch {
                Debug.Log("Hay que corregir el atlas " + renderer.material.mainTexture.name);
                Debug.Break();
            }
            currentOffset.x = (currentFrame % sheetCols);

            uvs = new Vector2[] {new Vector2(currentOffset.x, currentOffset.y), // TOP LEFT
                                new Vector2(currentOffset.x+1.0f, currentOffset.y+1.0f), // BOTTOM RIGHT
                                new Vector2(currentOffset.x+1.0f, currentOffset.y), // TOP RIGHT
                                new Vector2(currentOffset.x, currentOffset.y+1.0f)}; // BOTTOM LEFT
            mesh.uv = uvs;
        }
    }

    public void Play(string Anim, OnAnimationEndCallback callBack, bool inmediate = true)
    {
        // Queued plays wait for the current animation's next boundary, or start at once if no
        // animation has been set yet.
        if (!inmediate)
        {
            callBackList.Enqueue(callBack);
            animList.Enqueue(Anim);
            if (currentAnimation == null)
            {
                playNextAnim();
                updateTextureOffset();
            }
        }
        else
        {
            // Immediate play drops the pending animations and their callbacks without calling
            // them.
            animList.Clear();
            callBackList.Clear();

            callBackList.Enqueue(callBack);
            animList.Enqueue(Anim);
            playNextAnim();
            updateTextureOffset();
        }
    }

    public void Play(string Anim)
    {
        Play(Anim, null, false);
    }

    public void PlayRepeating(string Anim, int iRepeats)
    {
        for (int i = 0; i < iRepeats; ++i) {
            Play(Anim, null, false);
        }
    }

    void playNextAnim()
    {
        initializeAnim(animList.Dequeue());
    }

    void initializeAnim(string AnimName)
    {
        // An unknown name leaves the current animation running, even though the name has already
        // been dequeued.
        AnimationDefinition anim = Animations.Find(delegate(AnimationDefinition _anim) { return _anim.Name == AnimName; });
        if (anim != null)
        {
            currentAnimation = anim;

            SetCurrentSpeed();

            // Set starting frame depending on speed
            if (currentSpeed >= 0)
                currentAnimationFrame = anim.StartFrame;
            else
                currentAnimationFrame = anim.EndFrame;

            if (AtlasList != null && AtlasList.Length > 0) {
                // SetTextureScale on the shared material changes it for every renderer that uses
                // that material.
                renderer.sharedMaterial = AtlasList[anim.AtlasID];
                sheetCols = atlasesCols[anim.AtlasID];
                sheetRows = atlasesRows[anim.AtlasID];


                renderer.sharedMaterial.SetTextureScale("_MainTex", new Vector2(1.0f / sheetCols, 1.0f / sheetRows));
            }
        }
    }

    void sendCallBack(OnAnimationEndCallback callBack)
    {
        if (callBack != null)
        {
            callBack();
        }
    }

    void SetCurrentSpeed()
    {
        // Effective speed is the animation's speed times the global Speed, e.g. 0.5 × 2 = 1, and
        // the frame timer restarts.
        currentSpeed = currentAnimation.Speed * Speed;
        currentAnimTime = 0;
    }

    public float GetGlobalSpeed()
    {
        return Speed;
    }

    public void SetSpeed(float speed)
    {
        Speed = speed;
        SetCurrentSpeed();
    }

    void OnDestroy()
    {
        // Cortamos referencias de objetos
        for (int i = 0; i < AtlasList.Length; ++i) {

            if (AtlasList[i] != null) {
                AtlasList[i] = null;
            }
        }
        AtlasList = null;

        renderer.material = null;
    }

    void OnBecameVisible()
    {
        if (onBecameVisibleTarget != null)
        {
            // DontRequireReceiver avoids an error when the target has no matching handler.
            onBecameVisibleTarget.SendMessage("OnBecameVisible", SendMessageOptions.DontRequireReceiver);            
        }
    }

    void OnBecameInvisible()
    {
        if (onBecameVisibleTarget != null)
        {
            onBecameVisibleTarget.SendMessage("OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
        }
    }
}
