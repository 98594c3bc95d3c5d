using UnityEngine;
using System.Collections;

namespace Braveland.Book3
{
  /// <summary>
  /// Анимация призрака, изменяющая Opacity его спрайта.
  /// </summary>
  public class Mission_H0_1_Opacity : AnimationBase
  {
    /// <summary>
    /// Целевое значение Opacity.
    /// </summary>
    public float targetOpacity = 1.0f;
    /// <summary>
    /// Длительность.
    /// </summary>
    public float time;
    /// <summary>
    /// Имя события, вызываемое в конце анимации.
    /// </summary>
    public string finishEvent = "apply";

    private bool _isFinished;
    private string _currentEvent;
    private bool _isPlaying;

    /// <summary>
    /// Текущее событие.
    /// </summary>
    public override string currentEvent
    {
      get { return _currentEvent; }
    }

    /// <summary>
    /// Возвращает <c>true</c>, если анимация закончена.
    /// </summary>
    public override bool isFinished
    {
      get { return _isFinished; }
    }

    /// <summary>
    /// Запускает анимацию.
    /// </summary>
    public override void Play()
    {
      _isFinished = false;
      _currentEvent = null;

      // Restarting stops the previous run first; opacity continues from its current value.
      if(_isPlaying) Stop();

      StartCoroutine("Animate");
    }

    /// <summary>
    /// Останавливает анимацию.
    /// </summary>
    public override void Stop()
    {
      // Stopping leaves isFinished false and the sprite at its partial opacity.
      if(!_isPlaying) return;

      StopCoroutine("Animate");
      _isPlaying = false;
    }

    /// <summary>
    /// Останавливает анимацию.
    /// </summary>
    /// <param name="animationSequence">Анимационная таймлайн.</param>
    public override void ReleaseAnimationSequence(AnimationSequence animationSequence)
    {
      Stop();
    }

    /// <summary>
    /// Корутина анимации.
    /// </summary>
    private IEnumerator Animate()
    {
      // Получаем спрайт
      PPSprite opaque = null;
      if(target.creature) opaque = target.creature.creature.sprite;
      // Without a creature sprite, it finishes at once and still raises the event.
      if(opaque == null)
      {
        // An empty finishEvent is reported as null, meaning no event.
        _currentEvent = string.IsNullOrEmpty(finishEvent) ? null : finishEvent;
        _isFinished = true;

        yield break;
      }
      _isPlaying = true;

      // Анимируем
      var originalOpacity = opaque.opacity;
      var t = time;
      while(t > 0.0f)
      {
        // t / time goes from 1 down to 0. With time 2 and t 1, opacity is halfway. A time of 0 or
        // less skips the loop.
        opaque.opacity = Mathf.Lerp(targetOpacity, originalOpacity, t / time);
        yield return null;
        t -= Time.deltaTime;
      }
      // Sets the exact target, since the last frame step may overshoot.
      opaque.opacity = targetOpacity;

      _currentEvent = string.IsNullOrEmpty(finishEvent) ? null : finishEvent;
      _isFinished = true;
      _isPlaying = false;
    }
  } // Mission_H0_1_Opacity
} // Braveland.Book3
