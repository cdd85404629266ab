/*
 * Scrolls the renderer's material texture horizontally at scrollSpeed units per second while on is
 * true; the offset keeps growing and resumes from where it stopped.
 */
using UnityEngine;

public class LoadingBarAnimator : MonoBehaviour
{
  private float   offset;
  
  public  float   scrollSpeed;
  public  bool    on = true;

  private Material    _material;

  void Awake()
  {
    _material = GetComponent<Renderer>().material;  
  }

  void Update()
  {
      if (!on)
          return;
      float offsetStep = scrollSpeed * Time.deltaTime;
      offset += offsetStep;
      _material.mainTextureOffset = new Vector2(offset, 0);
  }
}
