/*
 * Averages the last size float samples in a ring buffer, keeping a running sum so each add costs
 * constant time.
 */
using UnityEngine;

public class AvgFilterF {
	float[] samples;
	int curSample;
	int size = 10;
	float runningTotal = 0f;
	
	public AvgFilterF() {
		samples = new float[size];
		curSample = 0;
	}
	
	public AvgFilterF( int sizei) {
		size = sizei;
		samples = new float[size];
		curSample = 0;
	}
	
	public float AddSampleAndCalc( float v){

		// Subtract the slot being overwritten first; unfilled slots hold zero, so with size 10 a
		// first sample of 5 yields 0.5.
		runningTotal -= samples[curSample];
		
		samples[curSample] = v;
		
		runningTotal += v;
		
		curSample = (curSample+1)%size;
		
		return runningTotal/ size;
	}
	
	public void AddSample(float v){

		runningTotal -= samples[curSample];
		
		samples[curSample] = v;
		
		runningTotal += v;
		
		curSample = (curSample+1)%size;
	}

	
	public float Avg(){
		float toRet = 0;
		for ( int i = 0; i < size; i++){
			toRet += samples[i];
		}
		return toRet/size;
	}
}
