/*
 * Simulates an arcade car on a Rigidbody with Unity WheelColliders. Start builds a collider and
 * graphic hierarchy for each front (steering) and rear (driving) wheel transform. It also sets the
 * center of mass and fills the per-gear speed caps and engine power limits by fitting a curve to a
 * speed/power table. Update computes the relative speed, rights the car once it has stayed rolled
 * over, places and spins the wheel graphics, and then picks the gear from forward speed.
 * FixedUpdate reads which wheel kinds are grounded, adjusts lateral drag for the handbrake, sets
 * tire friction and brake torque, applies quadratic drag, integrates engine power, and then pushes
 * and turns the body. The inputs boost and steer, in [-1,1], and the handbrake flag are read on
 * every step.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarEngine : MonoBehaviour
{
    //boost in range [-1,1]
    public float boost;
    //steer in range [-1,1]
    public float steer;

    //max speed in unit/second
    public float topSpeed = 50.0f;
    //how fast does this vehicle reach topSpeed when accelerating. Unity force unit/second^2 (I think)
    public float accel = 100.0f;
    //how mobile is this car. affects steering speed reaction
    public float mobility = 1.0f;

    /// <summary>
    /// Set from each wheel's renderer height in SetupWheel; the last wheel set up wins.
    /// </summary>
    private float wheelRadius = 0.0f;
    /// <summary>
    /// Suspension travel given to every WheelCollider; an airborne wheel's graphic also drops by
    /// this much.
    /// </summary>
    private float suspensionRange = 0.1f;
    private float suspensionDamper = 50.0f;
    /// <summary>
    /// Front springs are about twice as stiff as rear ones (18500 vs 9000), and all wheels share
    /// one damper value.
    /// </summary>
    private float suspensionSpringFront = 18500.0f;
    private float suspensionSpringRear = 9000.0f;
    protected bool handbrake;

    public Transform centerOfMass;
    public Transform[] frontWheels;
    public Transform[] rearWheels;

    protected List<Wheel> wheels;

    private WheelFrictionCurve wfc;
    public int friction = 15000;

    /// <summary>
    /// Per-axis scale of the quadratic drag in UpdateDrag: x is lateral, y vertical, z forward. The
    /// handbrake changes x at runtime.
    /// </summary>
    public Vector3 dragMultiplier = new Vector3( 30, 50, 10 );
    /// <summary>
    /// The handbrake halves lateral drag: an x of 30 drops to 15.
    /// </summary>
    private float handbrakeXDragFactor = 0.5f;
    /// <summary>
    /// Replaced in Start by the inspector's dragMultiplier.x, which is the ceiling that x recovers
    /// to.
    /// </summary>
    private float initialDragMultiplierX = 3.0f;

    public int numberOfGears = 5;
    /// <summary>
    /// Engine power limit at topSpeed, from SpeedToEnginePower; each gear's cap is a fraction of
    /// it.
    /// </summary>
    private float EngineForceMax = 0.0f;
    /// <summary>
    /// Lower bound for negative (reverse) engine power, taken from TopRearSpeed.
    /// </summary>
    private float engineForceRear = 0.0f;
    private float[] engineForceValues;

    /// <summary>
    /// Speed cap per gear: index 0 is reverse and 1..numberOfGears are forward.
    /// </summary>
    private float[] gearSpeeds;
    protected float relativeEnginePower = 0.0f;  //[-1.0f,1.0f]
    protected float relativeSpeed = 0.0f;        //[-1.0f,1.0f]
    /// <summary>
    /// 0 means reverse; forward gears start at 1.
    /// </summary>
    protected int currentGear = 0;
    /// <summary>
    /// Degrees of visual steer at full input, and the low-speed value of EvaluateSpeedToTurn.
    /// </summary>
    protected int maximumTurn = 30;
    protected int minimumTurn = 10;
    protected float currentEnginePower;
    public float TopRearSpeed = 15.0f;


    /// <summary>
    /// Seconds the car has stayed rolled over; reset as soon as it is upright.
    /// </summary>
    private float resetTimer = 0.0f;
    public float resetTime = 5.0f;

    #region Car Engine Properties

    //effective engine power relativly to the highest gear
    public float RelativeEnginePower 
    { 
        get { return relativeEnginePower; } 
    }

    //current speed relative to gear's max speed in range [-1.0f, 1.0f]
    public float RelativeSpeed 
    { 
        get { return relativeSpeed; } 
    }

    //index of current gear
    public int CurrentGear 
    { 
        get { return currentGear; }
    }

    #endregion Car Engine Properties

    public virtual void Awake()
    {
        // Cached before Start, which needs rbody for the center of mass and the first velocity
        // sample.
        rbody = rigidbody;
        tform = transform;
    }

    public virtual void Start()
    {
        wheels = new List<Wheel>();

        SetupWheelColliders();
        SetupCenterOfMass();
        SetupGears();
        // The inspector's x drag becomes the ceiling CheckHandbrake recovers to, and the level
        // UpdateDrag compares against.
        initialDragMultiplierX = dragMultiplier.x;
        // Seeds the previous-step velocity that the stall check in CalculateEnginePower compares
        // against.
        rbodyVelocity = rbody.velocity;
    }

    public virtual void Update()
    {
        relativeVelocity = tform.InverseTransformDirection(rbody.velocity);
        // Uses the previous frame's gear, since UpdateGear runs after this. currentGear / 3 is
        // integer division: gears 0 to 2 give a factor of 1 and gears 3 to 5 give 2. For example,
        // 15 u/s in gear 2 with a cap of 20 gives 0.75.
        relativeSpeed = (relativeVelocity.z / gearSpeeds[currentGear]) * (1 + currentGear / 3);

        CarIsFlipped();
        UpdateWheelGraphics(relativeVelocity);
        UpdateGear(relativeVelocity);
    }

    public virtual void FixedUpdate()
    {
        relativeVelocity = tform.InverseTransformDirection(rbody.velocity);

        // Grounded state is read first, because canDrive and canSteer gate the engine and steering
        // below.
        CalculateState();
        // Must come before UpdateDrag, which reads the dragMultiplier.x set here.
        CheckHandbrake();

        UpdateFriction(relativeVelocity);
        UpdateDrag(relativeVelocity);

        if (canDrive)
        {
            // Engine power stays frozen while no drive wheel touches the ground, but ApplyBoost
            // still applies the handbrake push.
            CalculateEnginePower(relativeVelocity);
        }

        ApplyBoost(canDrive, relativeVelocity);
        ApplySteering(canSteer, relativeVelocity);
    }

    #region Setup functions

    private void SetupWheelColliders()
    {
        SetupWheelFrictionCurve();

        // Front wheels are added first, so wheels[0] is the first front wheel, whose steer column
        // ApplyBoost pushes along.
        foreach (Transform wheelTransform in frontWheels)
        {
            wheels.Add( SetupWheel( wheelTransform, true ) );
        }

        foreach( Transform wheelTransform in rearWheels ) 
        {
            wheels.Add( SetupWheel( wheelTransform, false ) );
        }
    }

    private void SetupWheelFrictionCurve()
    {
        wfc = new WheelFrictionCurve();
        // This curve is shared, and UpdateFriction rewrites extremumValue and asymptoteValue on
        // every step. WheelFrictionCurve is a struct, so each assignment to a collider copies it.
        wfc.extremumSlip = 1;
        wfc.extremumValue = 50;
        wfc.asymptoteSlip = 2;
        wfc.asymptoteValue = 25;
        wfc.stiffness = 1;
    }
    
    private Wheel SetupWheel( Transform wheelTransform, bool isFrontWheel )
    {
        //create wheel collider gameobject


        GameObject wheelSuspension = new GameObject( wheelTransform.name + "Collider" );
        // Builds a collider object as a child of the car, a WheelGraphic under it that moves with
        // the suspension, and a TireGraphic under that which spins; the mesh itself ends up under
        // the tire.
        wheelSuspension.transform.position = wheelTransform.position;
        wheelSuspension.transform.rotation = wheelTransform.rotation;
        wheelSuspension.transform.parent = tform;


        GameObject wheelGraphic = new GameObject( "WheelGraphic" );
        wheelGraphic.transform.position = wheelTransform.position;
        wheelGraphic.transform.rotation = wheelSuspension.transform.rotation;
        wheelGraphic.transform.parent = wheelSuspension.transform;

        GameObject tireGraphic = new GameObject( "TireGraphic" );
        tireGraphic.transform.position = wheelTransform.position;
        tireGraphic.transform.rotation = wheelGraphic.transform.rotation;
        tireGraphic.transform.parent = wheelGraphic.transform;


        //Create real wheel collider
        WheelCollider wheelCollider = wheelSuspension.AddComponent<WheelCollider>();
        wheelCollider.suspensionDistance = suspensionRange;

        // JointSpring is a struct, so it is edited as a copy and written back to the collider
        // afterwards.
        JointSpring spring = wheelCollider.suspensionSpring;
        if( isFrontWheel == true )
            spring.spring = suspensionSpringFront;
        else
            spring.spring = suspensionSpringRear;

        spring.damper = suspensionDamper;
        wheelCollider.suspensionSpring = spring;
        
        //fill wheel data structure
        Wheel wheel = new Wheel();
        wheel.Collider = wheelCollider;
        wheelCollider.sidewaysFriction = wfc;
        wheel.WheelGraphic = wheelGraphic.transform;
        wheel.TireGraphic = tireGraphic.transform;
        // Needs a renderer on the wheel transform; half its world bounding height becomes the
        // collider radius.
        wheelRadius = wheelTransform.renderer.bounds.size.y / 2.0f;
        wheel.Collider.radius = wheelRadius;
        
        
        //fix wheel rotation
        wheelCollider.transform.localRotation = Quaternion.identity;
        
        //activate steer or drive functionality
        if( isFrontWheel == true )
        {
            // Front wheels only steer and rear wheels only drive; CalculateState relies on this
            // split.
            wheel.SteerWheel = true;
            wheelSuspension.name = wheelTransform.name + " Steer Column";
        }
        else
        {
            wheel.DriveWheel = true;
        }

        // Reparented after the collider was squared to the car's axes, so the mesh keeps its
        // original world orientation while the collider and graphics follow the car.
        wheelTransform.parent = tireGraphic.transform;
        

        return wheel;
    }
    
    private void SetupCenterOfMass()
    {
        if (centerOfMass != null)
        {
            // localPosition matches the body's frame only when the marker is a direct child of the
            // car.
            rbody.centerOfMass = centerOfMass.localPosition;
        }
    }
    
    private void SetupGears()
    {
        // One slot for reverse (index 0) plus one per forward gear.
        gearSpeeds = new float[numberOfGears + 1];
        engineForceValues = new float[numberOfGears + 1];

        float GearLevelFactor = 0.2f;
        //make sure to write each gear (we start from 1)
        for( int i = 0; i <= numberOfGears; ++i )
        {
            if( i > 1 )
            {
                // Gears 0 and 1 both get topSpeed*0.2, and each later gear adds that step. With
                // topSpeed 50 and 5 gears this gives 10, 10, 20, 30, 40, 50, so the top gear
                // reaches topSpeed only when numberOfGears is 5.
                gearSpeeds[i] = topSpeed * GearLevelFactor + gearSpeeds[i-1];
            }
            else
            {
                gearSpeeds[i] = topSpeed * GearLevelFactor;
            }

            engineForceValues[i] = SpeedToEnginePower(gearSpeeds[i]);
        }

        
        // Both limits come from the same fitted curve as the gear values, e.g. about 2500 for
        // topSpeed 50.
        EngineForceMax = SpeedToEnginePower(topSpeed);
        engineForceRear = SpeedToEnginePower(TopRearSpeed);
    }

    #endregion Setup functions

    #region Handbrake

    protected void CheckHandbrake()
    {
        if (handbrake)
        {
            // Held at half the inspector value for as long as the handbrake is on.
            dragMultiplier.x = initialDragMultiplierX * handbrakeXDragFactor;
        }
        else
        {
            // After release, x grows by half its own value per second, clamped between the
            // handbrake level and the ceiling. Starting from 15 with a ceiling of 30, it reaches
            // the ceiling in about 1.4 seconds.
            dragMultiplier.x = Mathf.Clamp(dragMultiplier.x + (dragMultiplier.x * Time.deltaTime) / 2.0f, initialDragMultiplierX * handbrakeXDragFactor, initialDragMultiplierX);
            // Clears the slide direction so that the next handbrake slide in ApplySteering starts
            // from rest.
            handbrakeDirection = 0.0f;
        }
    }

    #endregion Handbrake

    #region Update helpers

    private void CarIsFlipped()
    {
        Vector3 localEulerAngles = tform.localEulerAngles;
        // A roll angle between 80 and 280 degrees counts as being on its side or upside down.
        if (localEulerAngles.z > 80 && tform.localEulerAngles.z < 280)
        {
            resetTimer += Time.deltaTime;
        }
        else
        {
            resetTimer = 0.0f;
        }

        // Runs from Update, so the car is righted after more than resetTime seconds spent rolled
        // over.
        if (resetTimer > resetTime)
        {
            FlipCar();
        }
    }

    private void FlipCar()
    {
        // LookRotation with the default world up keeps the current facing, including pitch, and
        // clears the roll.
        tform.rotation = Quaternion.LookRotation(tform.forward);
        // Lifts the car half a unit so the wheels clear the ground.
        tform.position += Vector3.up * 0.5f;
        rbody.velocity = Vector3.zero;
        rbody.angularVelocity = Vector3.zero;
        rbody.angularVelocity = Vector3.zero;
        resetTimer = 0.0f;
        // Clears stored engine power so the car does not launch after being righted.
        currentEnginePower = 0.0f;
    }

    private void UpdateWheelGraphics( Vector3 relativeVelocity )
    {
        wheelCount = -1;
        foreach( var wheel in wheels )
        {

            ++wheelCount;


            WheelCollider wc = wheel.Collider;
            WheelHit wh = new WheelHit();

            if( wc.GetGroundHit( out wh ) == false )
            {
                //assume the wheel is in the air
                //hover off by suspension range
                wheel.WheelGraphic.position = wc.transform.position + ( -wc.transform.up * suspensionRange );

                // In the air, the graphic hangs at full suspension travel and the remembered
                // velocity fades. Steering wheels lose 1% per frame; drive wheels scale by
                // 0.99+0.02*boost, so full boost grows it by 1% and full reverse shrinks it by 3%.
                if( wheel.SteerWheel == true )
                {
                    wheel.WheelVelo *= 0.99f;
                }
                else
                {
                    wheel.WheelVelo *= 0.99f + boost * 0.02f;
                }

                wheel.GroundSpeed = wheel.WheelGraphic.InverseTransformDirection( wheel.WheelVelo );
            }
            else
            {
                // On the ground, the graphic is placed so its bottom meets the contact point: the
                // radius plus the hit's height in the collider's local space.
                wheel.WheelGraphic.localPosition = Vector3.up * ( wc.radius + wc.transform.InverseTransformPoint(wh.point).y );

                // Velocity of the body at the contact point; GroundSpeed holds it in the graphic's
                // axes for spinning.
                wheel.WheelVelo = rbody.GetPointVelocity( wh.point );
                wheel.GroundSpeed = wheel.WheelGraphic.InverseTransformDirection( wheel.WheelVelo );
            }



            // Tires spin at ground speed over radius, in radians per second: 10 u/s on radius 0.5
            // is 20 rad/s, about 1146 degrees per second. Steering tires always spin; drive tires
            // spin only without the handbrake.
            if( wheel.SteerWheel )
            {
                // WheelGraphic's parent is the collider object, so this yaw turns the column
                // ApplyBoost pushes along. Full steer gives maximumTurn degrees.
                Vector3 euler = wheel.WheelGraphic.parent.localEulerAngles;
                euler.y = steer * maximumTurn;
                wheel.WheelGraphic.parent.localEulerAngles = euler;
                    
                    
                //spin tire
                wheel.TireGraphic.Rotate( Vector3.right * ( wheel.GroundSpeed.z / wc.radius ) * Time.deltaTime * Mathf.Rad2Deg);
            }
            else if( handbrake == false && wheel.DriveWheel == true )
            {
                //spin tire
                wheel.TireGraphic.Rotate( Vector3.right * ( wheel.GroundSpeed.z / wc.radius ) * Time.deltaTime * Mathf.Rad2Deg );
            }
                
        }
    }

    private void UpdateGear( Vector3 relativeVelocity )
    {
          
        // Reverse gear is chosen only when the input is negative and the car already moves
        // backward.
        if( boost < 0.0f && relativeVelocity.z < 0.0f )
        { 
            currentGear = 0; 
        }
        else
        {
            int GearIndex = 1;

            // Stops at the first forward gear whose cap is not below the forward speed, capped at
            // the last gear. With caps 10, 10, 20, 30, 40, 50, a speed of 25 selects gear 3.
            while( relativeVelocity.z > gearSpeeds[GearIndex] && GearIndex < gearSpeeds.Length - 1 ) 
            {
                ++GearIndex; 
            }

            currentGear = GearIndex;
        }
    }

    private void UpdateDrag( Vector3 relativeVelocity )
    {
        // Quadratic drag on each local axis, opposing the motion: 4 u/s sideways gives -16 before
        // scaling.
        Vector3 force = new Vector3( -relativeVelocity.x * Mathf.Abs( relativeVelocity.x ), -relativeVelocity.y * Mathf.Abs( relativeVelocity.y ), -relativeVelocity.z * Mathf.Abs( relativeVelocity.z ) );
        Vector3 cc = Vector3.Scale( dragMultiplier, force );

        if( initialDragMultiplierX > dragMultiplier.x )
        {
            // Active while x drag is below its initial value (handbrake or recovery). 1+2*0.5 = 2,
            // so lateral drag is divided by speed/(topSpeed/2): halved at 50 u/s when topSpeed is
            // 50. At rest there is no lateral drag to scale.
            if( relativeVelocity.magnitude > 0.0f )
                cc.x = cc.x / ( relativeVelocity.magnitude / ( topSpeed / ( 1.0f + ( 2.0f * handbrakeXDragFactor ) ) ) );
            
            // Forward drag rises from 1x when sliding sideways to 2x when moving straight along
            // the car's heading.
            cc.z = cc.z * ( 1.0f + Mathf.Abs( Vector3.Dot( rbody.velocity.normalized, tform.forward ) ) );
            
            // Adds a term along the local velocity, scaled by the fraction of topSpeed: at half
            // topSpeed, half the local velocity is added.
            cc += relativeVelocity * Mathf.Clamp01( rbody.velocity.magnitude / topSpeed );
        }
        else
        {
            // Once x drag has fully recovered, lateral drag scales by topSpeed over speed: at 25
            // u/s with topSpeed 50 it doubles.
            cc.x = cc.x * ( topSpeed / relativeVelocity.magnitude );
        }


        // Small lateral slip without the handbrake switches to linear damping: 3 u/s sideways
        // gives -60, which becomes -90 after the 1.5 factor below.
        if( Mathf.Abs( relativeVelocity.x ) < 5.0f && handbrake == false )
        {
            cc.x = -relativeVelocity.x * 20.0f;
        }
        

        cc.x *= 1.5f;
        // The local force is turned into world space and scaled by mass, so the response does not
        // depend on mass, and by the step time.
        rbody.AddForce( tform.TransformDirection( cc ) * rbody.mass * Time.deltaTime );
            
    }

    private void UpdateFriction( Vector3 relativeVelocity )
    {
        //increase wheel friction based on current speed/slip
         
        float absVelocityX = Mathf.Abs( relativeVelocity.x );
        float accelerationPenalty = 0.0f;

        // Mathf.Sign treats 0 as positive, so coasting while rolling backward also counts as
        // opposed, and the penalty grows with forward speed squared.
        if( HaveTheSameSign( relativeVelocity.z, boost ) == false )
        {
            accelerationPenalty = relativeVelocity.z * relativeVelocity.z;
        }

        // Grip falls with lateral slip and opposed motion, clamped between friction/6 and
        // friction. With friction 15000, slip 5 and an opposed speed of 10, extremum is 13950 and
        // asymptote is 12900.
        wfc.extremumValue = Mathf.Clamp( friction - ( ( absVelocityX + accelerationPenalty ) * 10 ), friction / 6, friction );
        wfc.asymptoteValue = Mathf.Clamp( friction - ( ( absVelocityX + accelerationPenalty ) * 20 ), friction / 6, friction );

        float brakeTorque = 0.0f;
        // Without input below 10 u/s, the wheels brake harder as the car slows: 300 at 4 u/s, 500
        // at rest.
        if( boost == 0 && Mathf.Abs (relativeVelocity.z) < 10 )
        {
            brakeTorque = 500.0f - ( 50.0f * Mathf.Abs (relativeVelocity.z) );
        }

        foreach ( var wheel in wheels )
        {
            // Every wheel uses the same curve for both sideways and forward grip.
            wheel.Collider.sidewaysFriction = wfc;
            wheel.Collider.forwardFriction = wfc;
            wheel.Collider.brakeTorque = brakeTorque;
        }
    }

    private void CalculateEnginePower( Vector3 relativeVelocity )
    {
        // Power cap for the gear, e.g. 2500*3/5 = 1500 in gear 3; gear 0 gives 0. With the
        // handbrake on, power grows in gears 0 and 1 whenever there is input; otherwise it falls
        // by 500 per second toward 0.
        float engineForce = EngineForceMax * currentGear / numberOfGears;
        // Integer division before the clamp: with 5 gears, gear 0 gives 5/2 = 2 and every higher
        // gear gives 1.
        float accelerationPowerFactor = Mathf.Clamp( numberOfGears / ( currentGear + 2 ), 1, 3 );

        //try not use lower gear in some conditions
        if( handbrake )
        {
            //some cheat to stop car
            if( currentGear < 2 && boost != 0.0f )
            {
                //if handbrake to backward and we uses forward gear
                currentEnginePower = Mathf.Clamp( currentEnginePower + Time.deltaTime * accel * accelerationPowerFactor, -engineForceRear, engineForce );
            }
            else
            {
                //slow car
                currentEnginePower = Mathf.Clamp( currentEnginePower - Time.deltaTime * 500.0f, 0, engineForce );
            }
        }
        else //handbrake not pressed
        {
            // Forward power grows only in a forward gear, by accel times the factor per second up
            // to the gear's cap, e.g. 100 per second at accel 100 in gear 1.
            if( boost > 0.0f )
            {
                if( currentGear > 0)
                {
                    currentEnginePower = Mathf.Clamp( currentEnginePower + Time.deltaTime * accel * accelerationPowerFactor, -engineForceRear, engineForce );
                }
            }
            else if( boost == 0.0f )
            {
                //slowing down
                currentEnginePower = Mathf.Clamp( currentEnginePower - Time.deltaTime * 500.0f, 0, engineForce );
            }
            else if( boost < 0.0f )
            {
                // Opposite input while moving forward bleeds power by its own size per second,
                // which is close to exponential decay. Otherwise it builds negative power at accel
                // per second, down to -engineForceRear.
                if( relativeVelocity.z > 0 )
                {
                    //brake
                    currentEnginePower = Mathf.Clamp( currentEnginePower - Time.deltaTime * ( currentEnginePower ), 0, engineForce );
                }
                else
                {
                    //go backwards
                    currentEnginePower = Mathf.Clamp( currentEnginePower - Time.deltaTime * accel, -engineForceRear, 0 );
                }
            }
        }

        // If the stored velocity's forward speed was above 1 and its squared magnitude is over
        // twice the current one, power drops to zero: speed fell below about 71% since the last
        // drivable step. The stored value only updates when this method runs, i.e. while canDrive.
        if(Mathf.Abs( tform.InverseTransformDirection( rbodyVelocity ).z ) > 1.0f )
        {
            if( Mathf.Abs( rbodyVelocity.sqrMagnitude / 2.0f ) > Mathf.Abs( rbody.velocity.sqrMagnitude ) )
            {
                currentEnginePower = 0.0f;
            }
        }

        rbodyVelocity = rbody.velocity;
        // Example: gear 3 at half the cap gives 0.5*(1+3/3) = 1. Gear 0 has no forward cap, so
        // reverse power is taken against the reverse cap.
        relativeEnginePower = Mathf.Abs( currentEnginePower / ( currentGear == 0 ? engineForceRear : engineForce ) ) * ( 1 + currentGear / 3 );
        
    }

    private void CalculateState()
    {
        // Recomputed on every physics step; with only the front wheels grounded the car can turn
        // but not drive.
        canDrive = false;
        canSteer = false;

        foreach ( var wheel in wheels )
        {
            if( wheel.Collider.isGrounded )
            {
                if( wheel.SteerWheel )
                    canSteer = true;

                if( wheel.DriveWheel )
                    canDrive = true;
            }
        }
    }

    private void ApplyBoost( bool canDrive, Vector3 relativeVelocity )
    {
        float forceForward = 0.0f;

        if( canDrive )
        {
            //user wants to use reverse
            if( boost != 0.0f && HaveTheSameSign( boost, relativeVelocity.z ) == false )
            {
                // Input against the direction of travel brakes or reverses hard, at 300 times mass
                // per unit of input. This includes negative input at exactly zero speed, because
                // Mathf.Sign(0) is 1.
                forceForward = ( boost * rbody.mass ) * 300;
            }
            else if( boost == 0.0f )
            {
                // Coasting gets a mass-sized push against the motion; at exactly zero speed this
                // push is backward.
                forceForward = ( -Mathf.Sign( relativeVelocity.z ) * rbody.mass );
            }
            else
            {
                // Input along the direction of travel uses the integrated engine power.
                forceForward = currentEnginePower * rbody.mass;
            }

            if( currentGear < 2 )
            {
                // Low gears get extra push that fades with speed: gear 1 with cap 10 multiplies by
                // 10 at rest and by 1 at 9 u/s.
                forceForward *= ( gearSpeeds[currentGear] / ( Mathf.Abs( relativeVelocity.z ) + 1.0f ) );
            }
        }

        if( handbrake )
        {
            // The handbrake adds a mass-sized push against the motion, even with no drive wheel
            // grounded.
            forceForward += ( -Mathf.Sign( relativeVelocity.z ) * rbody.mass );
        }


        // The force follows the first front wheel's steered column, so it turns with the steering.
        rbody.AddForce( wheels[0].WheelGraphic.parent.forward * Time.deltaTime * forceForward );
    }

    private void ApplySteering( bool canSteer, Vector3 relativeVelocity )
    {
        //visual effect and manual velocity modification.
        if( canSteer )
        {
            if( steer != 0.0f )
            {
                // Turn radius is 3/cos(steer*30 degrees): about 3.46 at full steer and 3.11 at
                // half steer.
                float R = 3.0f / Mathf.Sin( ( 90 - steer * 30  ) * Mathf.Deg2Rad);

                // Turn rate in radians per second, limited by mobility: mobility 1 allows up to
                // 1.2.
                float turnState = Mathf.Clamp( relativeVelocity.z / R, -1.0f - mobility / 5.0f, 1.0f + mobility / 5.0f );

                // Pivots around a point R*steer to the side. At 20 u/s with full steer, 20/3.46 is
                // clamped to 1.2, which gives about 69 degrees per second.
                tform.RotateAround( tform.position + tform.right * R * steer, tform.up, ( turnState * Mathf.Rad2Deg ) * Time.deltaTime * steer );
            }

            // Yaw spin loses a twentieth on each step and is clamped to 5 radians per second.
            rbody.angularVelocity = new Vector3( rbody.angularVelocity.x, Mathf.Clamp( rbody.angularVelocity.y - rbody.angularVelocity.y / 20.0f, -5.0f, 5.0f ), rbody.angularVelocity.z );
            //slowly slide
            if( handbrake )
            {
                // The slide direction follows the current yaw spin, saturating at 0.2 rad/s, and
                // is flipped when rolling backward.
                handbrakeDirection = Mathf.Clamp(rbody.angularVelocity.y * 5.0f, -1.0f, 1.0f) * Mathf.Sign( relativeVelocity.z );

                // Pivots between the first two front wheels, so at least two are needed. The rate
                // peaks at half topSpeed, e.g. 25*0.5*5 = 62.5 degrees per second.
                tform.RotateAround( tform.TransformPoint( ( frontWheels[0].localPosition + frontWheels[1].localPosition ) * 0.5f ), tform.up, rbody.velocity.magnitude * Mathf.Clamp01( 1 - rbody.velocity.magnitude / topSpeed ) * handbrakeDirection * Time.deltaTime * 5.0f );
            }
        }
    }

    #endregion Update helpers

    private float SpeedToEnginePower(float Speed)
    {
        //I think this part is computing the Acceleration of the car for each speed.
        //i believe each struct is: <speed m/s, accel m/s^2> <10.0, 100.0>

        List<STEP> patterns = new List<STEP>();

        patterns.Add( new STEP( 2.236f, 5.0f) );
        patterns.Add( new STEP( 3.162f, 10.0f) );
        patterns.Add( new STEP( 4.472f, 20.0f) );
        patterns.Add( new STEP( 5.916f, 35.0f) );
        patterns.Add( new STEP( 7.071f, 50.0f) );
        patterns.Add( new STEP( 10.0f, 100.0f) );
        patterns.Add( new STEP( 12.247f, 150.0f) );
        patterns.Add( new STEP( 14.142f, 200.0f) );
        patterns.Add( new STEP( 18.708f, 350.0f) );
        patterns.Add( new STEP( 22.36f, 500.0f) );
        patterns.Add( new STEP( 27.386f, 750.0f) );
        patterns.Add( new STEP( 31.622f, 1000.0f) );
        patterns.Add( new STEP( 38.7f, 1500.0f) );
        patterns.Add( new STEP( 44.72f, 2000.0f) );
        patterns.Add( new STEP( 50.0f, 2500.0f) );
        patterns.Add( new STEP( 59.16f, 3500.0f) );
        patterns.Add( new STEP( 67.082f, 4500.0f) );
        patterns.Add( new STEP( 77.46f, 6000.0f) );
        patterns.Add( new STEP( 86.6f, 7500.0f) );
        patterns.Add( new STEP( 94.86f, 9000.0f) );
        patterns.Add( new STEP( 109.54f, 12000.0f) );
        patterns.Add( new STEP( 122.47f, 15000.0f) );

        // Finds the first entry from the second onward whose speed is not below the requested one,
        // stopping at the third-to-last so that index-1 and index+1 always exist. A speed of 10
        // stops at index 5.
        int index = 1;
        while( index < patterns.Count - 2 )
        {
            STEP step = patterns[index];
            if( step.Speed < Speed )
            {
                ++index;
            }
            else
            {
                break;
            }
        }

        //curve
        //pldp "pre last data point"
        //m "multiplier values"
        //y "y pos value"
        float[] pldp = GetParabolaMultipliers( patterns[index-1].EnginePower
                                             , patterns[index-1].Speed
                                             , patterns[index].EnginePower
                                             , patterns[index].Speed
                                             , patterns[index+1].EnginePower
                                             , patterns[index+1].Speed );

			
            
        // The fitted curve gives speed as a*power^2 + b*power + c through the three entries.
        // Solving a*p^2 + b*p + (c - Speed) = 0 with the + root returns the table power at a table
        // speed, e.g. 100 for Speed 10.
        float yPos = pldp[2] - Speed;
            

        float equasion = Mathf.Sqrt( ( pldp[1] * pldp[1] ) - ( 4 * pldp[0] * yPos ) );

        float engineForceMax = ( equasion - pldp[1] ) / ( 2 * pldp[0] );

        // The power is rounded to a whole number before being returned as a float.
        return Mathf.RoundToInt(engineForceMax);
    }

    protected float[] GetParabolaMultipliers( float x1, float y1, float x2, float y2, float x3, float y3 )
    {
        float[] pldp = new float[3];
        // Coefficients a, b and c of y = a*x^2 + b*x + c through the three points; the caller
        // passes power as x and speed as y. The three x values must all differ.
        pldp[0] = ( y3 - ( x3 * ( y2 - y1 ) + x2 * y1 - x1 * y2 ) / ( x2 - x1 ) ) / ( x3 * ( x3 - x1 - x2 ) + ( x1 * x2 ) );
        pldp[1] = ( y2 - y1 ) / ( x2 - x1 ) - pldp[0] * ( x1 + x2 );
        pldp[2] = ( ( x2 * y1 ) - ( x1 * y2 ) ) / ( x2 - x1 ) + pldp[0] * x1 * x2;

        return pldp;
    }

    private struct STEP
    {
        public float Speed;
        public float EnginePower;
        public STEP( float speed, float enginePower )
        {
            this.Speed = speed;
            this.EnginePower = enginePower;
        }
    }

    private bool HaveTheSameSign( float first, float second )
    {
        // Mathf.Sign returns 1 for 0, so (0, 2) counts as the same sign and (0, -1) does not.
        return Mathf.Sign( first ) != Mathf.Sign( second ) ? false : true;
    }

    private float EvaluateSpeedToTurn( float speed )
    {
        //I think this part adjust the car turning speed based on the current speed.

        if ( speed > topSpeed / 2.0f )
        {
            return minimumTurn;
        }

        // Turn falls linearly from maximumTurn at rest to minimumTurn at half topSpeed: 12.5 u/s
        // with topSpeed 50 gives 20.
        float factorSpeed = 1.0f - ( speed / ( topSpeed / 2.0f ) );
        return minimumTurn + factorSpeed * ( maximumTurn - minimumTurn );
    }

    private float EvaluateNormPower( float normPower )
    {
        //converts CarEngine.relativeEnginePower to acceleration multiplier
        //relativeEnginePower range in (0, 1) (I think)

        if( normPower < 1.0f )
        {
            // Falls linearly from 10 at 0 to 1 at 1, then from 1 at 1 to 0.1 at 2, so the two
            // pieces meet at 1.
            return 10.0f - ( normPower * 9.0f );
        }

        return 1.9f - ( normPower * 0.9f );
    }

    private float GetGearState() //range[0.0, 1.0f]
    { 
        Vector3 localVelocity = tform.InverseTransformDirection(rbody.velocity);

        float gearMinSpeed = currentGear != 0 ? gearSpeeds[currentGear - 1] : 0.0f;

        float result = ( localVelocity.z - gearMinSpeed ) / gearSpeeds[ currentGear - (int)gearMinSpeed ] * ( 1.0f - currentGear * 0.1f) + currentGear * 0.1f;
        return result;
    }

    #region Get references 

    //Rigidbody, Transform
    protected Rigidbody rbody;
    protected Transform tform;
    private Vector3 rbodyVelocity = new Vector3();

    /// <summary>
    /// Car-local velocity, recomputed at the start of both Update and FixedUpdate.
    /// </summary>
    protected Vector3 relativeVelocity = new Vector3();
    private int wheelCount = 0;
    private float handbrakeDirection = 0.0f;
    
    /// <summary>
    /// Set by CalculateState from which grounded wheels steer or drive.
    /// </summary>
    private bool canSteer = false;
    private bool canDrive = false;
    
    #endregion Get references 

    /// <summary>
    /// Per-wheel record built by SetupWheel: the collider, the two graphic transforms, the wheel's
    /// role, and the velocities UpdateWheelGraphics keeps.
    /// </summary>
    public class Wheel
    {
        #region Model

        public WheelCollider Collider;
        public Transform WheelGraphic;
        public Transform TireGraphic;

        public bool DriveWheel = false;
        public bool SteerWheel = false;
        
        public Vector3 LastEmitPosition = Vector3.zero;
        public float LastEmitTime = Time.time;
        /// <summary>
        /// World velocity at the contact point, kept and faded while the wheel is airborne.
        /// </summary>
        public Vector3 WheelVelo = Vector3.zero;
        /// <summary>
        /// WheelVelo in the wheel graphic's axes; its z is the rolling speed used for tire spin.
        /// </summary>
        public Vector3 GroundSpeed = Vector3.zero;

        #endregion Model
    }
}
