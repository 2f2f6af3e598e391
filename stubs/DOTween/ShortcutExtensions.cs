// Stand-in for DOTween (DG.Tweening.ShortcutExtensions and the UI module): the DO* shortcuts on Unity objects.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// snapping is ignored here; DOTween rounds the tweened values to whole numbers when it is
        /// true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Tweener t = DOTween.To(() => target.position, x => target.position = x, endValue, duration);
            t.target = target;
            return t;
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Tweener t = DOTween.To(() => target.localPosition, x => target.localPosition = x, endValue, duration);
            t.target = target;
            return t;
        }

        // to the rotation given by euler angles, along the shorter way
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // mode is ignored here, so the tween always takes the shorter arc; DOTween rotates
            // past 360 degrees with FastBeyond360 and adds to the current rotation with the
            // axis-add modes.
            Quaternion end = Quaternion.Euler(endValue);
            Tweener t = DOTween.Add(new ValueTweener<Quaternion>(() => target.rotation, x => target.rotation = x, end, duration, DOTween.LerpRotation));
            t.target = target;
            return t;
        }

        // turns the transform's forward towards a world point
        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration)
        {
            Vector3 p = target.position;
            Quaternion end = LookRotation(towards.x - p.x, towards.y - p.y, towards.z - p.z);
            Tweener t = DOTween.Add(new ValueTweener<Quaternion>(() => target.rotation, x => target.rotation = x, end, duration, DOTween.LerpRotation));
            t.target = target;
            return t;
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            Tweener t = DOTween.To(() => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration);
            t.target = target;
            return t;
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            Tweener t = DOTween.To(() => target.alpha, a => target.alpha = a, endValue, duration);
            t.target = target;
            return t;
        }

        // rotation whose forward is (fx, fy, fz) with world up kept up
        private static Quaternion LookRotation(float fx, float fy, float fz)
        {
            float len = (float)System.Math.Sqrt(fx * fx + fy * fy + fz * fz);
            if (len < 1e-6f)
                return Quaternion.identity;
            fx /= len; fy /= len; fz /= len;
            // right = up x forward, up = (0,1,0)
            float rx = fz, ry = 0, rz = -fx;
            float rlen = (float)System.Math.Sqrt(rx * rx + rz * rz);
            if (rlen < 1e-6f)
            {
                rx = 1; rz = 0;
            }
            else
            {
                rx /= rlen; rz /= rlen;
            }
            // up = forward x right
            float ux = fy * rz - fz * ry, uy = fz * rx - fx * rz, uz = fx * ry - fy * rx;
            float m00 = rx, m01 = ux, m02 = fx;
            float m10 = ry, m11 = uy, m12 = fy;
            float m20 = rz, m21 = uz, m22 = fz;
            float trace = m00 + m11 + m22;
            float qx, qy, qz, qw;
            if (trace > 0)
            {
                float s = (float)System.Math.Sqrt(trace + 1) * 2;
                qw = 0.25f * s;
                qx = (m21 - m12) / s;
                qy = (m02 - m20) / s;
                qz = (m10 - m01) / s;
            }
            else if (m00 > m11 && m00 > m22)
            {
                float s = (float)System.Math.Sqrt(1 + m00 - m11 - m22) * 2;
                qw = (m21 - m12) / s;
                qx = 0.25f * s;
                qy = (m01 + m10) / s;
                qz = (m02 + m20) / s;
            }
            else if (m11 > m22)
            {
                float s = (float)System.Math.Sqrt(1 + m11 - m00 - m22) * 2;
                qw = (m02 - m20) / s;
                qx = (m01 + m10) / s;
                qy = 0.25f * s;
                qz = (m12 + m21) / s;
            }
            else
            {
                float s = (float)System.Math.Sqrt(1 + m22 - m00 - m11) * 2;
                qw = (m10 - m01) / s;
                qx = (m02 + m20) / s;
                qy = (m12 + m21) / s;
                qz = 0.25f * s;
            }
            return new Quaternion(qx, qy, qz, qw);
        }
    }
}
