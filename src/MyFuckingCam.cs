/*
 * Drives a Unity camera that follows a target transform. Whichever of Update, FixedUpdate or
 * LateUpdate matches updateMode calls newUpdate. With neither onuse nor use_super set, newUpdate
 * damps yaw and height toward the target and sits distance behind it. Otherwise UpdateTransform
 * runs instead: it can cycle the cam presets on the "cam" button, or, with use_super, glide toward
 * a point ahead of the target while checkpos refreshes pro every 0.3 seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MyFuckingCam : MonoBehaviour
{
    [Serializable]
    public enum UpdateMode
    {
        Update,
        FixedUpdate,
        LateUpdate
    }

    [Serializable]
    public class supercam
    {
        public float distance; public float height;
    }

    public int inpos;
    public bool onuse;
    [SerializeField] public supercam[] cam;
    public Vector3 off;
    public Vector3 off_rotation;
    public List<GameObject> super_position;

    public UpdateMode updateMode = UpdateMode.LateUpdate;
    [SerializeField] Transform target;
    [SerializeField] float rotationDamping;
    [SerializeField] float distance = 10.0f;
    [SerializeField] float heightDamping;
    [SerializeField] float height = 5.0f;
    public float speed = 30;
    public bool use_super;
    public GameObject pro;
    protected virtual void Update()
    {
        if (updateMode == UpdateMode.Update)
        {
            newUpdate();
        }
    }

    protected virtual void FixedUpdate()
    {
        if (updateMode == UpdateMode.FixedUpdate)
        {
            newUpdate();
        }
    }

    protected virtual void LateUpdate()
    {
        if (updateMode == UpdateMode.LateUpdate)
        {
            newUpdate();
        }
    }

    void Start()
    {
        if (use_super)
        {
            // Collected once at start, so objects tagged "Weapon" later are not in the list.
            super_position = GameObject.FindGameObjectsWithTag("Weapon").ToList();
            // Invoked by string name, so renaming checkpos stops the repeating call without a
            // compile error.
            InvokeRepeating("checkpos", 0, 0.3f);

        }
    }

    public void checkpos()
    {
        if (target != null)
        {
            // pro is whatever easy.me.proche returns for the current list and the target's
            // position.
            pro = easy.me.proche(super_position, target.position);
        }
    }

    public void newUpdate()
    {
        if (onuse || use_super)
        {
            UpdateTransform();
            return;
        }
        if (!target)
        {
            if (easy.me.iam != null)
            {
                target = easy.me.iam.transform;
            }

            // The frame that acquires the target returns early, so the camera only starts moving
            // on the next call.
            return;
        }
        float wantedRotationAngle = target.eulerAngles.y;
        float wantedHeight = target.position.y + height;

        float currentRotationAngle = transform.eulerAngles.y;
        float currentHeight = transform.position.y;
        // The interpolation factor is damping times frame time, for example 2 × 0.02 = 0.04, so
        // each call covers 4% of the remaining angle.
        currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
        currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

        var currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);
        transform.position = target.position;
        transform.position -= currentRotation * Vector3.forward * distance;
        // The damped height replaces y, and then off is added in world space.
        transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z) + off;
        transform.LookAt(target.position + off_rotation);
    }

    void UpdateTransform()
    {
        if (onuse)
        {
            if (ETCInput.GetButtonDown("cam"))
            {
                // Wraps the index, for example 2 → 0 with three presets; an empty cam array makes
                // the modulo throw.
                inpos = (inpos + 1) % cam.Length;
                distance = cam[inpos].distance;
                height = cam[inpos].height;
            }
        }

        if (!target)
        {
            if (easy.me.iam != null)
            {
                target = easy.me.iam.transform;
            }

            return;
        }
        float wantedRotationAngle = target.eulerAngles.y;
        float wantedHeight = target.position.y + height;

        float currentRotationAngle = transform.eulerAngles.y;
        float currentHeight = transform.position.y;
        currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
        currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

        var currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);
        if (!use_super)
        {
            transform.position = target.position;
            // This branch ignores distance and the damped yaw: the camera stands over the target's
            // x and z at the damped height plus off.
            transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z) + off;
            transform.LookAt(target);
        }
        else
        {
            if (pro != null)
            {
                // Drifts toward pro at one unit per second before the main move below.
                transform.position = Vector3.MoveTowards(transform.position, pro.transform.position, Time.deltaTime);
            }
            // Adds the forward offset, so this point lies in front of the target along its damped
            // yaw.
            Vector3 wantedPosition = target.position + currentRotation * Vector3.forward * distance + off;
            transform.position = Vector3.MoveTowards(transform.position, wantedPosition, Time.deltaTime * speed);
            Vector3 aimDirection = target.position - transform.position;
            Quaternion aimRotation = Quaternion.LookRotation(aimDirection);
            // Rotation eases toward facing the target at a rate of rotationDamping per second.
            transform.rotation = Quaternion.Lerp(transform.rotation, aimRotation, Time.deltaTime * rotationDamping);
        }
    }
}
