/*
 * Static helpers for angle conversion and wrapping, uniform and weighted random picks, finding a
 * child by a path of names, and copying a GameObject beside its template.
 */
using UnityEngine;

public class Utils : MonoBehaviour
{
    public static float Vector2AngleRad(Vector2 v)
    {
        // Measures the angle clockwise from +Y: (0,1) gives 0 and (1,0) gives π/2.
        return 0.5f * Mathf.PI - Mathf.Atan2(v.y, v.x);
    }

    public static float Vector2Angle(Vector2 v)
    {
        return Vector2AngleRad(v) * Mathf.Rad2Deg;
    }

    // Intuitively, the small value gets propagated to the big value, preserving the loss
    public static float Clamp(float angle, float min = -180, float max = 180)
    {
        // Wraps by whole periods: with the defaults, 190 becomes -170.
        float period = max - min;

        while (angle < min)
        {
            angle += period;
        }
        while (angle > max)
        {
            angle -= period;
        }
        return angle;
    }

    public static T randomItem<T>(T[] array)
    {
        return array[Random.Range(0, array.Length)];
    }

    public static T randomItem<T>(T[] array, float[] probability, float randomValue = -1)
    {
        // A value of -1 means a fresh value is drawn from Random.value.
        if (randomValue == -1) randomValue = (Random.value); // 0.0 - 1.0
        float probabilitySum = 0;

        for (int i = 0; i < probability.Length; ++i)
        {
            probabilitySum += probability[i];
        }

        // Scaling by the weight sum lets the weights be unnormalized. For weights 1 and 3 with
        // value 0.5, this gives 2, which passes the first bucket's 1 and falls under 4, so the
        // second item is picked.
        randomValue *= probabilitySum;
        probabilitySum = 0;

        for (int i = 0; i < array.Length; ++i)
        {

            probabilitySum += probability[i];
            if (randomValue < probabilitySum)
            {

                return array[i];
            }
        }

        // Return last one if something went wrong
        return array[array.Length - 1];
    }

    public static Transform GetByPath(string[] path, Transform origin)
    {
        // A name missing among the children is skipped and the current transform is kept, so the
        // result is the deepest match along the path.
        for (int i = 0; i < path.Length; i++)
        {
            for (int c = 0; c < origin.childCount; c++)
            {
                if (origin.GetChild(c).name == path[i])
                {
                    origin = origin.GetChild(c);
                    break;
                }
            }
        }
        return origin;
    }

    public static GameObject duplicate(GameObject template, Transform parent = null)
    {
        GameObject newGameObject = Object.Instantiate(template);
        newGameObject.name = template.name;
        // With no parent given, the copy joins the template's parent, takes the template's world
        // position and local scale, and is made active.
        if (parent == null) parent = template.transform.parent;
        newGameObject.transform.SetParent(parent);
        newGameObject.transform.localScale = template.transform.localScale;
        newGameObject.transform.position = template.transform.position;
        newGameObject.SetActive(true);

        return newGameObject;
    }
}
