using System;
using System.Runtime.InteropServices;

/// <summary>
/// Size 12 fixes three floats in sequence so pointer copies match an x, y, z float layout.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct KC3DVector
{
    private const float fVALUE_TOLERANCE = 0.000000000000001f;

    public float x, y, z;

    // 두 vector 값 사이의 외적 값(sin value)을 구합니다.

    public static unsafe void Cross(KC3DVector* e, KC3DVector* h)
    {
        KC3DVector cross;

        cross.x = e->y * h->z - e->z * h->y;
        cross.y = e->z * h->x - e->x * h->z;
        cross.z = e->x * h->y - e->y * h->x;

        *e = cross;
    }

    // vector 값을 단위 벡터 값으로 변환시킵니다.

    public static unsafe void Unit(KC3DVector* e)
    {
        // Example: (3, 4, 0) has length 5 and becomes (0.6, 0.8, 0).
        float vlen = (float)Math.Sqrt(e->x * e->x + e->y * e->y + e->z * e->z);

        // Near-zero vectors are left unchanged rather than divided by almost zero.
        if (vlen > fVALUE_TOLERANCE)
        {
            e->x /= vlen;
            e->y /= vlen;
            e->z /= vlen;
        }
    }
}
