/*
 * Three-float vector whose static helpers overwrite the pointed-to vector with a cross product or
 * its unit-length form.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct KC3DVector
{
    private const float fVALUE_TOLERANCE = 0.000000000000001f;

    public float x, y, z;

    // 두 vector 값 사이의 외적 값(sin value)을 구합니다.

    public static unsafe void Cross(KC3DVector* a, KC3DVector* b)
    {
        // The result is built in a local first, because later components still read a's original
        // fields.
        KC3DVector cross;

        cross.x = a->y * b->z - a->z * b->y;
        cross.y = a->z * b->x - a->x * b->z;
        cross.z = a->x * b->y - a->y * b->x;

        *a = cross;
    }

    // vector 값을 단위 벡터 값으로 변환시킵니다.

    public static unsafe void Unit(KC3DVector* v)
    {
        float vlen = (float)Math.Sqrt(v->x * v->x + v->y * v->y + v->z * v->z);

        // Near-zero lengths leave the vector unchanged, which avoids dividing by zero.
        if (vlen > fVALUE_TOLERANCE)
        {
            v->x /= vlen;
            v->y /= vlen;
            v->z /= vlen;
        }
    }
}
