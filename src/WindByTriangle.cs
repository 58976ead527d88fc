/*
 * Animates a road strip's scrolling texture as wind. MakeWind sets a target power for a duration,
 * and each frame the current power eases toward it, then back toward zero once the duration has
 * run out. The sign of the power picks the scroll direction and mirrors the strip, and near zero
 * the strip fades out.
 */
using UnityEngine;

public class WindByTriangle : MonoBehaviour {

    public GameObject triangleRoad;

    public float currPower;

    Material roadMaterial;
    Renderer roadRenderer;
    Vector3 roadDefScale;

    float power;
    float duration;
    float time;

    void Awake()
    {
        roadRenderer = triangleRoad.GetComponent<Renderer>();
        // Reading renderer.material gives this renderer its own material instance, which OnDestroy
        // destroys.
        roadMaterial = roadRenderer.material;
        roadDefScale = triangleRoad.transform.localScale;
        power = 0;
    }

    void OnDestroy()
    {
        Destroy(roadMaterial);
    }

    public void MakeWind(float _power, float _duration)
    {
        power = _power;
        duration = _duration;
        time = 0;        
    }

    void Update()
    {
        time += Time.deltaTime;

        float speed = 0.075f;

        if (time >= duration)
        {
            power = 0;
            speed = 0.2f;
        }
            
        // Lerps by a fixed fraction per frame, so easing speed depends on frame rate: 7.5% of the
        // gap while the wind lasts, and 20% when returning to zero.
        if(currPower != power)
            currPower = Mathf.Lerp(currPower, power, speed);

        float absPower = Mathf.Abs(currPower);

        // Below 0.05, alpha rises linearly with power; for example, a power of 0.02 gives an alpha
        // of 0.4.
        if (absPower < 0.05f)
        {
            float p = absPower*20;
            roadMaterial.color = new Color(1,1,1,p);
        }
        else
            roadMaterial.color = Color.white;

        if (currPower > 0)
        {                
            triangleRoad.transform.localScale = roadDefScale;
            roadMaterial.mainTextureOffset += new Vector2(-currPower * 0.05f, 0);
        }
        else if (currPower < 0)
        {                
            roadMaterial.mainTextureOffset += new Vector2(currPower * 0.05f, 0);
            triangleRoad.transform.localScale = new Vector3(-roadDefScale.x, roadDefScale.y, roadDefScale.z);
        }        
    }   
}
