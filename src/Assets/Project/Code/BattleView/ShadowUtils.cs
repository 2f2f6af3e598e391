/*
 * Fits an orthographic light camera around a volume: either the view frustum of a perspective main
 * camera, or an axis-aligned world box. Both overloads build eight world-space corners, place the
 * light camera at the volume's center, and convert the corners into the light camera's local
 * space. They then size the orthographic box from the largest local |x| and |y| and from the z
 * range. The light camera's rotation is only read, never set, so the caller must orient it before
 * calling.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ShadowUtils
{
    /// <summary>
    /// Scratch list shared by both overloads to hold the eight light-space corners. Each call
    /// clears it first, so its contents mean something only during one call.
    /// </summary>
    private static List<Vector4> _vList = new List<Vector4>();

    /// <summary>
    /// Fits the light camera to the main camera's whole frustum, from the near clip plane to the
    /// far clip plane.
    /// </summary>
    public static void SetLightCamera(Camera mainCamera, Camera lightCamera)
    {
        // Converts fieldOfView from degrees to radians. Each tangent below then uses halfFOV / 2
        // as the vertical half-angle.
        float halfFOV = (mainCamera.fieldOfView / 180f * Mathf.PI);
        // Corners are built in the main camera's local space, where the camera looks along +z. At
        // depth d the half-height is tan(fov/2)·d and the half-width is aspect times that. For
        // example, fov 60, aspect 16/9 and near 1 give a half-height of about 0.577 and a
        // half-width of about 1.026. w is 1 so that the matrix applies translation.
        Vector4 nearClipLeftTop = new Vector4(-mainCamera.aspect * Mathf.Tan(halfFOV / 2) * mainCamera.nearClipPlane,
                                            Mathf.Tan(halfFOV / 2) * mainCamera.nearClipPlane,
                                            mainCamera.nearClipPlane,
                                            1);
        Vector4 nearClipRightTop = new Vector4(mainCamera.aspect * Mathf.Tan(halfFOV / 2) * mainCamera.nearClipPlane,
                                            Mathf.Tan(halfFOV / 2) * mainCamera.nearClipPlane,
                                            mainCamera.nearClipPlane,
                                            1);
        Vector4 nearClipLeftBottom = new Vector4(-mainCamera.aspect * Mathf.Tan(halfFOV / 2) * mainCamera.nearClipPlane,
                                            -Mathf.Tan(halfFOV / 2) * mainCamera.nearClipPlane,
                                            mainCamera.nearClipPlane,
                                            1);
        Vector4 nearClipRightBottom = new Vector4(mainCamera.aspect * Mathf.Tan(halfFOV / 2) * mainCamera.nearClipPlane,
                                            -Mathf.Tan(halfFOV / 2) * mainCamera.nearClipPlane,
                                            mainCamera.nearClipPlane,
                                            1);

        // The same four corners at the far clip distance, so the eight points span the whole
        // frustum.
        Vector4 farClipLeftTop = new Vector4(-mainCamera.aspect * Mathf.Tan(halfFOV / 2) * mainCamera.farClipPlane,
                                                Mathf.Tan(halfFOV / 2) * mainCamera.farClipPlane,
                                                mainCamera.farClipPlane,
                                                1);
        Vector4 farClipRightTop = new Vector4(mainCamera.aspect * Mathf.Tan(halfFOV / 2) * mainCamera.farClipPlane,
                                                Mathf.Tan(halfFOV / 2) * mainCamera.farClipPlane,
                                                mainCamera.farClipPlane,
                                                1);
        Vector4 farClipLeftBottom = new Vector4(-mainCamera.aspect * Mathf.Tan(halfFOV / 2) * mainCamera.farClipPlane,
                                                -Mathf.Tan(halfFOV / 2) * mainCamera.farClipPlane,
                                                mainCamera.farClipPlane,
                                                1);
        Vector4 farClipRightBottom = new Vector4(mainCamera.aspect * Mathf.Tan(halfFOV / 2) * mainCamera.farClipPlane,
                                                -Mathf.Tan(halfFOV / 2) * mainCamera.farClipPlane,
                                                mainCamera.farClipPlane,
                                                1);

        Matrix4x4 mainCameraLocalToWorld = mainCamera.transform.localToWorldMatrix;
        Vector4 v1 = (mainCameraLocalToWorld * nearClipLeftTop);
        Vector4 v2 = (mainCameraLocalToWorld * nearClipRightTop);
        Vector4 v3 = (mainCameraLocalToWorld * nearClipLeftBottom);
        Vector4 v4 = (mainCameraLocalToWorld * nearClipRightBottom);
        Vector4 v5 = (mainCameraLocalToWorld * farClipLeftTop);
        Vector4 v6 = (mainCameraLocalToWorld * farClipRightTop);
        Vector4 v7 = (mainCameraLocalToWorld * farClipLeftBottom);
        Vector4 v8 = (mainCameraLocalToWorld * farClipRightBottom);

        // Averaging each plane's corners gives the point where the view axis meets that plane. The
        // midpoint of the two becomes the light camera's position.
        Vector4 nearClipCenterPos = (v1 + v2 + v3 + v4) / 4;
        Vector4 farClipCenterPos = (v5 + v6 + v7 + v8) / 4;

        lightCamera.transform.position = (Vector3)(nearClipCenterPos + farClipCenterPos) / 2f;

        // Read only after the position is set above, so the corners are measured from the new
        // center. Reading it earlier would offset every corner.
        Matrix4x4 lightCameraWorldToLocal = (lightCamera.transform.worldToLocalMatrix);
        Vector4 lv1 = lightCameraWorldToLocal * v1;
        Vector4 lv2 = lightCameraWorldToLocal * v2;
        Vector4 lv3 = lightCameraWorldToLocal * v3;
        Vector4 lv4 = lightCameraWorldToLocal * v4;
        Vector4 lv5 = lightCameraWorldToLocal * v5;
        Vector4 lv6 = lightCameraWorldToLocal * v6;
        Vector4 lv7 = lightCameraWorldToLocal * v7;
        Vector4 lv8 = lightCameraWorldToLocal * v8;
        _vList.Clear();
        _vList.Add(lv1);
        _vList.Add(lv2);
        _vList.Add(lv3);
        _vList.Add(lv4);
        _vList.Add(lv5);
        _vList.Add(lv6);
        _vList.Add(lv7);
        _vList.Add(lv8);

        // Only the magnitudes of x and y are kept because the camera sits at the volume's center.
        // A symmetric box with half-width maxX and half-height maxY therefore covers every corner.
        float maxX = float.MinValue;
        float maxY = float.MinValue;
        float maxZ = float.MinValue;
        float minZ = float.MaxValue;

        for (int i = 0; i < _vList.Count; i++)
        {
            var v = _vList[i];

            if (Mathf.Abs(v.x) > maxX)
                maxX = Mathf.Abs(v.x);

            if (Mathf.Abs(v.y) > maxY)
                maxY = Mathf.Abs(v.y);

            if (v.z > maxZ)
                maxZ = v.z;
            if (v.z < minZ)
                minZ = v.z;
        }

        // Corners behind the camera have negative local z and would fall outside a near plane of
        // 0. The camera therefore backs off along its view axis by |minZ>, and maxZ grows by the
        // same amount. For example, z from -3 to 5 moves the camera back 3 and gives a far clip of
        // 8.
        if (minZ < 0)
        {
            lightCamera.transform.position += (-lightCamera.transform.forward.normalized) * Mathf.Abs(minZ);
            maxZ -= minZ;
        }

        // orthographicSize is half the view height, and aspect scales it to half the width. So
        // maxX = 10 and maxY = 5 give aspect 2 and size 5, covering x in [-10, 10] and y in [-5,
        // 5].
        lightCamera.orthographic = true;
        lightCamera.aspect = maxX / maxY;
        lightCamera.orthographicSize = maxY;
        lightCamera.nearClipPlane = 0;
        lightCamera.farClipPlane = Mathf.Abs(maxZ);
    }

    /// <summary>
    /// Fits the light camera to an axis-aligned world box in the same way as the frustum overload,
    /// starting from the box center.
    /// </summary>
    public static void SetLightCamera(Bounds b, Camera lightCamera)
    {
        lightCamera.transform.position = b.center;
        Matrix4x4 lightCameraWorldToLocal = (lightCamera.transform.worldToLocalMatrix);

        // The eight corners of the box, one for each min/max combination of x, y and z.
        Vector4 lv1 = lightCameraWorldToLocal * new Vector4(b.max.x, b.max.y, b.max.z, 1);
        Vector4 lv2 = lightCameraWorldToLocal * new Vector4(b.max.x, b.min.y, b.max.z, 1);
        Vector4 lv3 = lightCameraWorldToLocal * new Vector4(b.max.x, b.max.y, b.min.z, 1);
        Vector4 lv4 = lightCameraWorldToLocal * new Vector4(b.min.x, b.max.y, b.max.z, 1);
        Vector4 lv5 = lightCameraWorldToLocal * new Vector4(b.min.x, b.min.y, b.min.z, 1);
        Vector4 lv6 = lightCameraWorldToLocal * new Vector4(b.min.x, b.max.y, b.min.z, 1);
        Vector4 lv7 = lightCameraWorldToLocal * new Vector4(b.min.x, b.min.y, b.max.z, 1);
        Vector4 lv8 = lightCameraWorldToLocal * new Vector4(b.max.x, b.min.y, b.min.z, 1);
        _vList.Clear();
        _vList.Add(lv1);
        _vList.Add(lv2);
        _vList.Add(lv3);
        _vList.Add(lv4);
        _vList.Add(lv5);
        _vList.Add(lv6);
        _vList.Add(lv7);
        _vList.Add(lv8);

        float maxX = float.MinValue;
        float maxY = float.MinValue;
        float maxZ = float.MinValue;
        float minZ = float.MaxValue;

        for (int i = 0; i < _vList.Count; i++)
        {
            var v = _vList[i];

            if (Mathf.Abs(v.x) > maxX)
                maxX = Mathf.Abs(v.x);

            if (Mathf.Abs(v.y) > maxY)
                maxY = Mathf.Abs(v.y);

            if (v.z > maxZ)
                maxZ = v.z;
            if (v.z < minZ)
                minZ = v.z;
        }

        if (minZ < 0)
        {
            lightCamera.transform.position += (-lightCamera.transform.forward.normalized) * Mathf.Abs(minZ);
            maxZ -= minZ;
        }

        lightCamera.orthographic = true;
        lightCamera.aspect = maxX / maxY;
        lightCamera.orthographicSize = maxY;
        lightCamera.nearClipPlane = 0;
        lightCamera.farClipPlane = Mathf.Abs(maxZ);
    }
}
