/*
 * Moves a follower transform through an ordered waypoint array. Play resets the follower and all
 * progress. LateUpdate then steers toward the current waypoint and advances once the distance
 * starts growing again. Inside the blend zone it also mixes in the direction to the following
 * waypoint and eases speed toward that waypoint's desiredSpeed times playSpeed. A fading pull
 * toward the previous waypoint smooths each turn. Every step passes through movementFilter.
 */
using UnityEngine;

public class WaypointGroup : MonoBehaviour {
	public Waypoint[] waypoints;
	
	public Transform waypointFollower;
	
	public Transform startPos;
	
	public float lastwptFalloffRate = 0.3f;
	
	public float lastWptStopDist = 0.1f;
	
	private float lastwptFalloff = 0.0f;
	
	private int curWaypoint = 0; // store for maybe a little performance over the get()	
	private int nextWaypoint = 0;	
	
	private float curWaypointWeight = 1.0f;	
	private float curWaypointDist; // to save on calc, as acceleration tweening requires knowing total dist going to waypoint	
	private float curBlendStartDist = float.PositiveInfinity;
	
	private float lastWptPercentage = 0.0f; // how far we are from lastWpt when moving towards next	
	private int lastWpt = 0;
	
	private float lastDistToWpt = float.PositiveInfinity;	
	
	private float playSpeed = 1.0f;
	private float curPlaySpeed = 1.0f;
	
	private AvgFilterV3 movementFilter = new AvgFilterV3( 60 );
	
	private float[] waypointDistances;
	
	private bool groupInited = false;
	
	void Awake () {
		// Starts at half speed on wake; Play reads waypoints[0], so the array needs at least one
		// entry.
		Play( 0.5f );
	}
	
	public void Play( float speed ){
		waypointFollower.position = startPos.position;
		playSpeed = speed;
		
		curWaypoint = 0;
		if( waypoints.Length > 1 ){
			nextWaypoint = 1;
		} else {
			nextWaypoint = -1; // no nextWaypoint
		}
		lastwptFalloff = 0.0f;
		lastWpt = 0;
		lastWptPercentage = 0.0f;
		lastDistToWpt = float.PositiveInfinity;
		movementFilter.Zero();
		
		curWaypointDist = Vector3.Distance( waypointFollower.position, waypoints[0].myT.position );
		
		curPlaySpeed = speed;
		
		curWaypointWeight = waypoints[0].blendDistance;
		// Blending starts once the remaining distance drops below this fraction of the starting
		// distance, e.g. 10 units with blendDistance 0.75 gives 7.5.
		curBlendStartDist = curWaypointDist * curWaypointWeight;
		
		this.enabled = true;
		waypointFollower.gameObject.SetActive(true);
	}
	
	void LateUpdate () {
		// recalc distance from waypoint
		float dist = Vector3.Distance( waypointFollower.position, waypoints[curWaypoint].myT.position );
		// move towards waypoint
		Vector3 newDir = Vector3.forward;
		
		// play speed
		float pSpeed = playSpeed;
		
		// Disabling stops only later frames; this frame's movement still runs to the end of the
		// method.
		if( curWaypoint == waypoints.Length -1 && Vector3.Distance(waypointFollower.position, waypoints[curWaypoint].myT.position) < lastWptStopDist ){
			this.enabled = false;
			waypointFollower.gameObject.SetActive(false);
		}
		
		// A distance larger than last frame's means the follower has passed its closest approach,
		// which counts as reaching the waypoint.
		if( dist > lastDistToWpt ){
			// passed it, switch waypoints
			if( curWaypoint+1 < waypoints.Length ){
				lastWpt = curWaypoint;
				curWaypoint++;
				// Seeds the backward pull from the passed distance relative to the old blend
				// start, e.g. 0.5 / 7.5 gives about 0.067.
				lastWptPercentage = dist / curBlendStartDist;
				
				curWaypointDist = Vector3.Distance( waypointFollower.position, waypoints[curWaypoint].myT.position );
				curBlendStartDist = curWaypointDist * waypoints[curWaypoint].blendDistance;
				
				dist = Vector3.Distance( waypointFollower.position, waypoints[curWaypoint].myT.position );
			}
				
			// nextWaypoint steps once per switch and becomes -1 past the last index, which turns
			// off direction blending.
			if( nextWaypoint != -1 ){
				if( nextWaypoint+1 < waypoints.Length ){
					nextWaypoint++;
				} else {
					nextWaypoint = -1; // no next waypoint
				}
			}
			
		} else if( dist < curBlendStartDist ){
			
			// calc percentage between waypoints. 0.0==cur, 1.0==next
			float nextPercent = dist/curBlendStartDist;
			
			float curPercent = 1.0f - nextPercent;
			
			if( lastWptPercentage > 0.0f ){
				// Decays the backward pull at lastwptFalloffRate per second, e.g. 0.3 clears 0.067
				// in about 0.22 seconds.
				lastWptPercentage -= Time.deltaTime * lastwptFalloffRate;
				
				// resets
				if( lastWptPercentage < 0.0f ){lastWptPercentage = 0.0f;}
			}
			
			// tween speed
			curPlaySpeed = Mathf.Lerp( curPlaySpeed, waypoints[curWaypoint].desiredSpeed*playSpeed, 1.0f - nextPercent );
			
			// blend directions
			if( nextWaypoint != -1 ){
				Vector3 curDir = (waypoints[curWaypoint].myT.position - waypointFollower.position).normalized;
				Vector3 nextDir = (waypoints[nextWaypoint].myT.position - waypointFollower.position).normalized;
				
				// The weights are crossed: at the blend start nextPercent is near 1, so the
				// current direction dominates; near the waypoint the next direction takes over.
				newDir = (curDir * nextPercent + nextDir * curPercent).normalized;
			} else {
				// no next waypoint to blend to
				Vector3 curDir = (waypoints[curWaypoint].myT.position - waypointFollower.position).normalized;
				
				newDir = curDir;
			}
			
		} else {
			// not within blend distance
			Vector3 curDir = (waypoints[curWaypoint].myT.position - waypointFollower.position).normalized;
			
			newDir = curDir;
		}
		
		lastDistToWpt = dist;
		
		// blend in percentage direction from lastWpt
		
		Vector3 moveLastDir = Vector3.zero;
		
		// Until the first switch, lastWpt equals curWaypoint, so no backward pull is added.
		if( lastWpt != curWaypoint ){
			moveLastDir = (waypoints[lastWpt].myT.position - waypointFollower.position).normalized;
		}
		
		// The combined direction is normalized, scaled by speed and frame time, and passed through
		// movementFilter, whose result is the actual step.
		waypointFollower.position += movementFilter.AddSampleAndCalc( (newDir+moveLastDir*lastWptPercentage).normalized * curPlaySpeed*Time.deltaTime );
	}
}
