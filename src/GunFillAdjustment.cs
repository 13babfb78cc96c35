/*
 * Sets the shader's _FillAmount every frame from tankFill and the object's tilt. It blends between
 * one fill range tuned for upright and one tuned for sideways. The tilt is the angle between
 * transform.up and GlobalUp folded into 0..1, where 0 means upright or upside down and 1 means
 * lying flat.
 */
using UnityEngine;

public class GunFillAdjustment : MonoBehaviour
{
    public Vector3 GlobalUp = Vector3.up;

    public float AngleDifference = 90f;

    public Material FillMaterial;
    private Renderer rend;

    public float FillOffset;

    public float minFillHorizontal = 0.54f;
    public float maxFillHorizontal = 0.46f;

    public float HorizontalFillUnit;

    public float minFillVertical = 0.6f;
    public float maxFillVertical = 0.395f;

    public float VerticalFillUnit;

    public float tankFill = 1f;

    public float horizontalValue;
    public float verticalValue;

    public float fillValue;

    // Start is called before the first frame update
    void Start()
    {
        HorizontalFillUnit = maxFillHorizontal - minFillHorizontal;
        VerticalFillUnit = maxFillVertical - minFillVertical;

        rend = GetComponent<Renderer>();
    }

    // Update is called once per frame
    void Update()
    {
        AngleDifference = Mathf.Abs (Vector3.Angle(transform.up, GlobalUp));

        FillOffset = AngleDifference;

        if (AngleDifference > 90) {
            // Angles past 90 fold back; e.g. 135 degrees gives (180 - 135) / 90 = 0.5, the same as
            // 45 degrees.
            FillOffset = (180f - AngleDifference) / 90f;
        } else {
            FillOffset = AngleDifference / 90f;
        }

        horizontalValue = minFillHorizontal + tankFill * HorizontalFillUnit;
        verticalValue = minFillVertical + tankFill * VerticalFillUnit;

        // With tankFill 1, upright gives verticalValue 0.395 and lying flat gives horizontalValue
        // 0.54 + (0.46 - 0.54) = 0.46.
        fillValue = FillOffset * horizontalValue + (1f - FillOffset) * verticalValue;

        rend.material.SetFloat("_FillAmount", fillValue);
    }
}
