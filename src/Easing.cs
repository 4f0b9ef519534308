/*
 * Easing curves: each maps progress from 0 to 1 onto eased progress, 0 at 0 and 1 at 1. Expo
 * starts or ends steeply, Bounce bounces into place, Back overshoots.
 */
using System;

public static class Easing {
  public static float linear(float t) {
    return t;
  }

  public static class Expo {
    public static float easeIn(float t) {
      // A t of 0 or less gives exactly 0, because the formula alone would give 2 to the power -10,
      // about 0.001; t = 1 gives 1.
      return t <= 0 ? 0 : (float)Math.Pow(2, 10 * t - 10);
    }

    public static float easeOut(float t) {
      return 1 - easeIn(1 - t);
    }

    public static float easeInOut(float t) {
      return t < 0.5f ? easeIn(2 * t) / 2 : 1 - easeIn(2 - 2 * t) / 2;
    }
  }

  public static class Bounce {
    public static float easeOut(float t) {
      const float n = 7.5625f, d = 2.75f;
      // The first parabola reaches 1 at t = 1/d. Each later one dips to 0.75, 0.9375 and 0.984375
      // at its centre and rises to 1 at its ends, so t = 1 gives 0.015625 + 0.984375 = 1.
      if (t < 1 / d) return n * t * t;
      if (t < 2 / d) return n * (t -= 1.5f / d) * t + 0.75f;
      if (t < 2.5f / d) return n * (t -= 2.25f / d) * t + 0.9375f;
      return n * (t -= 2.625f / d) * t + 0.984375f;
    }

    public static float easeIn(float t) {
      return 1 - easeOut(1 - t);
    }

    public static float easeInOut(float t) {
      return t < 0.5f ? easeIn(2 * t) / 2 : (1 + easeOut(2 * t - 1)) / 2;
    }
  }

  public static class Back {
    const float c1 = 1.70158f;

    public static float easeIn(float t) {
      // The curve dips below 0 before rising: t = 0.5 gives 2.70158 × 0.125 − 1.70158 × 0.25 ≈
      // −0.088.
      return (c1 + 1) * t * t * t - c1 * t * t;
    }

    public static float easeOut(float t) {
      return 1 - easeIn(1 - t);
    }

    public static float easeInOut(float t) {
      const float c2 = c1 * 1.525f;
      return t < 0.5f
        ? (2 * t) * (2 * t) * ((c2 + 1) * 2 * t - c2) / 2
        : ((2 * t - 2) * (2 * t - 2) * ((c2 + 1) * (2 * t - 2) + c2) + 2) / 2;
    }
  }
}
