/*
 * Helpers that the scripts call as extensions: Shuffle draws from UnityEngine.Random so a stored
 * seed gives the same order, Lerp follows eased values past 1, LineWrap breaks text at spaces and
 * SetAlpha fades a renderer's material.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Extensions {
  public static void Shuffle<T>(this IList<T> list) {
    for (int i = list.Count - 1; i > 0; i--) {
      int j = Random.Range(0, i + 1);
      T item = list[i];
      list[i] = list[j];
      list[j] = item;
    }
  }

  public static Vector3 Lerp(Vector3 from, Vector3 to, float t) {
    return from + (to - from) * t;
  }

  /// <summary>
  /// Turns the space before each word that would pass lineWidth into a line break, so the text
  /// keeps its length; with splitLongWords a word longer than a line is also cut into pieces.
  /// </summary>
  public static string LineWrap(this string text, int lineWidth, bool splitLongWords) {
    var wrapped = new StringBuilder();
    int lineLength = 0;
    string[] words = text.Split(' ');
    for (int i = 0; i < words.Length; i++) {
      string word = words[i];
      if (i > 0) {
        bool breakLine = lineLength > 0 && lineLength + 1 + word.Length > lineWidth;
        wrapped.Append(breakLine ? '\n' : ' ');
        lineLength = breakLine ? 0 : lineLength + 1;
      }
      while (splitLongWords && lineLength + word.Length > lineWidth && word.Length > lineWidth) {
        wrapped.Append(word, 0, lineWidth - lineLength).Append('\n');
        word = word.Substring(lineWidth - lineLength);
        lineLength = 0;
      }
      wrapped.Append(word);
      lineLength += word.Length;
    }
    return wrapped.ToString();
  }

  public static void SetAlpha(this Renderer renderer, float alpha) {
    Color color = renderer.material.color;
    color.a = alpha;
    renderer.material.color = color;
  }
}
