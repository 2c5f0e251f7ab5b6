/*
 * Vector3 version of the float ring-buffer average, adding Zero and Fill to reset every slot while
 * keeping the running sum equal to the slots' sum.
 */
using UnityEngine;

public class AvgFilterV3 {
	Vector3[] samples;
	int curSample;
	int size = 10;
	Vector3 runningTotal = Vector3.zero;

	public AvgFilterV3() {
		samples = new Vector3[size];
		curSample = 0;
	}

	public AvgFilterV3( int sizei) {
		size = sizei;
		samples = new Vector3[size];
		curSample = 0;
	}

	public Vector3 AddSampleAndCalc( Vector3 v){

		runningTotal -= samples[curSample];

		samples[curSample] = v;
		
		runningTotal += v;

		curSample = (curSample+1)%size;

		return runningTotal/ (float)size;
	}

	public void AddSample(Vector3 v){

		runningTotal -= samples[curSample];
		
		samples[curSample] = v;
		
		runningTotal += v;
		
		curSample = (curSample+1)%size;
	}

	public Vector3 Avg(){
		return runningTotal / (float)size;
	}

	public void Zero(){
		for ( int i = 0; i < size; i++){
			samples[i] = Vector3.zero;
		}

		runningTotal = Vector3.zero;
	}

	public void Fill(Vector3 v){
		for ( int i = 0; i < size; i++){
			samples[i] = v;
		}
		// Matches the sum of size copies of v, so the next Avg returns v, e.g. size 4 and v
		// (1,0,0) give a total of (4,0,0).
		runningTotal = v*size;
	}
}
