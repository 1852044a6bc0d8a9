/*
 * Rolls a physics die from the origin, waits for the rigidbody to come to rest, reads the top face
 * and reports it through a callback before destroying the die. Roll resets the body and launches
 * it with random force and torque. The DiceRolling coroutine polls the physics state. HandleResult
 * then freezes the body, shows the result with tweens and invokes the callback once the shrink
 * ends, so each die object serves a single roll.
 */
using System;
using System.Collections;
using UnityEngine;

public class Dice : MonoBehaviour
{
    private Action<int> OnDiceRoll;

    [SerializeField] private Transform[] _diceFacePoints;

    private Rigidbody _rigidbody;
    private Vector3 _defaultScale;
    public bool IsRolling { get; private set; }

    private void Awake() {
        _rigidbody = GetComponent<Rigidbody>();
        _defaultScale = transform.localScale;
    }

    public void Roll(){
        Roll(null);
    }

    public void Roll(Action<int> callback){
        _rigidbody.velocity = Vector3.zero;
        _rigidbody.angularVelocity = Vector3.zero;

        // The body is kinematic while it is teleported and rescaled, so physics carries no old
        // motion into the reset pose.
        _rigidbody.isKinematic = true;
        transform.SetPositionAndRotation(Vector3.zero, Quaternion.identity);
        transform.localScale = _defaultScale;
        _rigidbody.isKinematic = false;

        _rigidbody.AddForce(Vector3.back * UnityEngine.Random.Range(50f, 75f));
        Vector3 dir = new Vector3(UnityEngine.Random.value,UnityEngine.Random.value,UnityEngine.Random.value);
        dir.Normalize();
        _rigidbody.AddTorque(dir * UnityEngine.Random.Range(5f,10f));
        StartCoroutine(DiceRolling(callback));
    }

    private IEnumerator DiceRolling(Action<int> callback){
        // Waiting two frames and a fixed step lets the force and torque start moving the body;
        // otherwise the rest check could see zero velocity and end at once.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForFixedUpdate();
        IsRolling = true;

        while(IsRolling)
		{
			yield return new WaitForFixedUpdate();
			// Rolling ends only when both linear and angular velocity are exactly zero.
			IsRolling = _rigidbody.velocity != Vector3.zero || _rigidbody.angularVelocity != Vector3.zero;
		}

		if(callback == null) { HandleResult(OnDiceRoll); }

		else { HandleResult(callback); }
    }

    private void HandleResult(Action<int> callback){
        _rigidbody.isKinematic = true;
        LeanTween.move(gameObject, Vector3.zero, 0.3f).setEaseInOutCubic();
        LeanTween.scale(gameObject, _defaultScale * 3, 0.3f).setEaseInOutCubic();
        StartCoroutine(FinalTween());

        IEnumerator FinalTween(){
            // Read before the one-second pause, while the die is already kinematic.
            int upwardFace = GetUpwardFace();
            yield return new WaitForSeconds(1f);
            LeanTween.scale(gameObject, Vector3.zero, 0.5f).setEaseInOutCubic().setOnComplete(() => {
                callback?.Invoke(upwardFace);
                Destroy(gameObject);
            });
        }
    }

    /// <summary>
    /// The face point with the smallest world z counts as upward. Points at z 0.5, -0.8 and 1.2
    /// give index 1, which returns 2. If no point lies below z 2, the result is 0.
    /// </summary>
    private int GetUpwardFace(){
        int upwardFace = -1;
        float upwardFaceZ = 2;
        for(int i = 0; i < _diceFacePoints.Length; i++){
            float faceZ = _diceFacePoints[i].position.z;
            if(upwardFaceZ > faceZ){
                upwardFaceZ = faceZ;
                upwardFace = i;
            }
        }
        return upwardFace + 1;
    }
}
