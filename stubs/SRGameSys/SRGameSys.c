// Stand-in for the native game-system library SRGameSys (libSRGameSys.so), imported by
// PhysicsInterface, AIInterface, SRGSInterface, TriggerInterface and GhostInterface.
// Plain: a straight track along each vehicle's start direction, speed from throttle, boost and
// AI target speed (street cars: a traffic speed), distances from the player's start line, laps
// and places from them, ghost record/replay in a text file. The road runs along the player's
// start line, ROAD_HALF_WIDTH to each side; the steering (camber -1 left to 1 right) moves a bike
// across it. No other track geometry: a vehicle collides only with another vehicle within a
// bike's length and width of it (codes 0 to 3: hit at the front, back, left or right), and
// reports 4 (HitCondition.EC_ROLLOVER) while rolled over; otherwise 11, the "none" value the game
// itself writes to cancel a rollover. The boost UI state is 2 while boosting and 3 for half a
// second after a boost ends. The integrity checks it cannot compute (checkMd5,
// getMd5CheckErrorFlag, getDataGate) refuse.
// C# bool is marshalled as a 4-byte BOOL, so bools are int here; returned strings are malloc'd
// because the marshaller frees them.
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <ctype.h>
#include <stdint.h>

#define EXPORT __attribute__((visibility("default")))
#define MAXV 256
#define NO_STATE 11
#define DEFAULT_LAP 3000.0f
#define FREEZE_TIME 0.5f
#define HIT_ROLLOVER 4
#define STREET_SPEED 0.4f
#define ROAD_HALF_WIDTH 4.5f	/* three 3 m lanes: the stages start their vehicles 3 m apart */
#define STEER_SIDE 0.1f	/* metres aside per metre ahead at full steer */

typedef struct {
	float pos[3], up[3], look[3], side[3];
	float vel, throttle, camber, brake;
	float velMax, boostVelAdd, accel, brakeRatio, torque;
	float boostMP, boostExpense, boostRecovery, getaway, getawayTime;
	int boosting, prostrate, drift, vehicleType, phyMgrType, rollover, enableRollover;
	float colCorners[24], colReduceVelRatio, colInvincibleTime, prostrateLow, prostrateHigh;
	int reduceVelForCar, reduceVelForWall;
	int ai, aiForced, keepTarget;
	float aiMin, aiMax, aiTarget, keepDis;
	float totalDis, freeze;
	int colState, colObj;
} Veh;

static int g_on;
static char *g_dataPath;
static Veh g_v[MAXV];
static int g_n;
static int g_aiOn, g_triggerOn = 1, g_wrongDirWall, g_canBumpNPC;
static float g_aiScale = 1.0f, g_velScale = 1.0f, g_lap = DEFAULT_LAP, g_time;
static float g_roadPos[3], g_roadSide[3];	/* the road's centre line: the player's start position and its right */
static int g_placeNum, g_frames;
static char g_profile[128];

/* ghost: samples of time, distance, position and speed */
typedef struct { float t, dis, x, y, z, vel; } Sample;
static int g_recVeh = -1, g_ghostVeh = -1, g_recording, g_playing;
static float g_recInterval = 0.25f, g_recClock, g_recNext, g_playClock;
static Sample *g_rec, *g_play;
static int g_recN, g_recCap, g_playN;

/* word filter */
static char **g_words;
static int g_wordN;
static char *g_lastWord;

static Veh *veh(int id) { return (id >= 0 && id < g_n) ? &g_v[id] : NULL; }

static void set3(float *d, const float *s) { if (s) { d[0] = s[0]; d[1] = s[1]; d[2] = s[2]; } }
static void get3(const float *s, float *d) { if (d) { d[0] = s[0]; d[1] = s[1]; d[2] = s[2]; } }

static void resetVeh(Veh *v)
{
	memset(v, 0, sizeof(*v));
	v->up[1] = 1.0f; v->look[2] = 1.0f; v->side[0] = 1.0f;
	v->velMax = 55.0f; v->boostVelAdd = 15.0f; v->accel = 8.0f; v->brakeRatio = 1.0f; v->torque = 1.0f;
	v->boostMP = 100.0f; v->boostExpense = 20.0f; v->boostRecovery = 5.0f;
	v->rollover = NO_STATE; v->enableRollover = 1; v->colReduceVelRatio = 0.5f;
	v->colState = NO_STATE; v->colObj = -1;
	v->reduceVelForCar = 1; v->reduceVelForWall = 1;
	v->keepTarget = -1; v->aiMin = 0.0f; v->aiMax = 1000.0f; v->aiTarget = -1.0f;
}

static char *dupstr(const char *s)
{
	char *r = malloc(strlen(s ? s : "") + 1);
	strcpy(r, s ? s : "");
	return r;
}

/* ---------------------------------------------------------------- SRGSInterface */

EXPORT int SRGS_powerOn(void) { g_on = 1; return 1; }

EXPORT void SRGS_release(void) { g_n = 0; g_aiOn = 0; g_triggerOn = 1; g_time = 0; }

EXPORT void SRGS_powerOff(void) { SRGS_release(); g_on = 0; }

EXPORT void SRGS_setDataPath(const char *path) { free(g_dataPath); g_dataPath = dupstr(path); }

EXPORT char *SRGS_getDataPath(void) { return dupstr(g_dataPath); }

EXPORT int SRGS_init(int vehicleNum, int sceneIndex, int gameMode)
{
	int i;
	(void)sceneIndex; (void)gameMode;
	if (!g_on || vehicleNum < 0 || vehicleNum > MAXV)
		return 0;
	g_n = vehicleNum;
	for (i = 0; i < g_n; ++i)
		resetVeh(&g_v[i]);
	g_aiOn = 0; g_triggerOn = 1; g_aiScale = 1.0f; g_velScale = 1.0f; g_time = 0; g_frames = 0;
	g_placeNum = g_n; g_lap = DEFAULT_LAP;
	return 1;
}

static int aiDriven(int i)
{
	return g_aiOn && (g_v[i].ai || g_v[i].aiForced);
}

static float targetSpeed(int i)
{
	Veh *v = &g_v[i];
	float t;
	if (aiDriven(i)) {
		t = v->aiTarget >= 0.0f ? v->aiTarget : v->velMax * 0.9f;
		if (v->keepTarget >= 0 && v->keepTarget < g_n) {
			Veh *o = &g_v[v->keepTarget];
			t = o->vel + (o->totalDis + v->keepDis - v->totalDis) * 0.5f;
		}
		if (t < v->aiMin) t = v->aiMin;
		if (t > v->aiMax) t = v->aiMax;
		return t * g_aiScale;
	}
	t = v->throttle * v->velMax * v->torque;
	if (v->boosting) t = v->velMax + v->boostVelAdd;
	if (v->brake > 0.0f) t *= 1.0f - (v->brake > 1.0f ? 1.0f : v->brake);
	return t;
}

static void ghostStep(float dt)
{
	int k;
	Veh *r = veh(g_recVeh), *g = veh(g_ghostVeh);
	if (g_recording && r) {
		g_recClock += dt;
		if (g_recClock >= g_recNext) {
			if (g_recN == g_recCap) {
				g_recCap = g_recCap ? g_recCap * 2 : 256;
				g_rec = realloc(g_rec, g_recCap * sizeof(Sample));
			}
			g_rec[g_recN++] = (Sample){ g_recClock, r->totalDis, r->pos[0], r->pos[1], r->pos[2], r->vel };
			g_recNext = g_recClock + g_recInterval;
		}
	}
	if (g_playing && g_ghostVeh != g_recVeh && g && g_playN > 0) {
		Sample a, b;
		float f = 0.0f;
		g_playClock += dt;
		for (k = 0; k + 1 < g_playN && g_play[k + 1].t <= g_playClock; ++k) ;
		a = g_play[k];
		b = k + 1 < g_playN ? g_play[k + 1] : a;
		if (b.t > a.t) f = (g_playClock - a.t) / (b.t - a.t);
		if (f > 1.0f) f = 1.0f;
		g->totalDis = a.dis + (b.dis - a.dis) * f;
		g->pos[0] = a.x + (b.x - a.x) * f; g->pos[1] = a.y + (b.y - a.y) * f; g->pos[2] = a.z + (b.z - a.z) * f;
		g->vel = k + 1 < g_playN ? a.vel + (b.vel - a.vel) * f : 0.0f;
	}
}

/* contact with the nearest vehicle within 2 m ahead or behind and 1 m aside; a new contact costs
   speed (colReduceVelRatio) unless that is switched off for cars */
static void collide(void)
{
	int i, j;
	for (i = 0; i < g_n; ++i) {
		Veh *v = &g_v[i];
		int state = NO_STATE, obj = -1;
		float best = 1e9f;
		for (j = 0; j < g_n; ++j) {
			float d[3], fwd, side;
			if (j == i || (g_playing && (i == g_ghostVeh || j == g_ghostVeh))) continue;
			d[0] = g_v[j].pos[0] - v->pos[0]; d[1] = g_v[j].pos[1] - v->pos[1]; d[2] = g_v[j].pos[2] - v->pos[2];
			fwd = d[0] * v->look[0] + d[1] * v->look[1] + d[2] * v->look[2];
			side = d[0] * v->side[0] + d[1] * v->side[1] + d[2] * v->side[2];
			if (fwd * fwd > 4.0f || side * side > 1.0f || fwd * fwd + side * side >= best) continue;
			best = fwd * fwd + side * side;
			obj = j;
			if (fwd * fwd >= side * side) state = fwd > 0.0f ? 0 : 1;
			else state = side < 0.0f ? 2 : 3;
		}
		if (state != NO_STATE && v->colState == NO_STATE && v->reduceVelForCar)
			v->vel *= v->colReduceVelRatio;
		if (v->rollover <= 7) state = HIT_ROLLOVER;
		v->colState = state; v->colObj = obj;
	}
}

EXPORT void SRGS_update(float frameTime)
{
	int i;
	if (!g_on || frameTime <= 0.0f)
		return;
	for (i = 0; i < g_n; ++i) {
		Veh *v = &g_v[i];
		float t, a, d, off, s;
		if (g_playing && i == g_ghostVeh && i != g_recVeh && g_playN > 0)
			continue;
		if (v->freeze > 0.0f) v->freeze -= frameTime;
		if (v->boosting) {
			v->boostMP -= v->boostExpense * frameTime;
			if (v->boostMP <= 0.0f) { v->boostMP = 0.0f; v->boosting = 0; v->freeze = FREEZE_TIME; }
		} else if (v->boostMP < 100.0f) {
			v->boostMP += v->boostRecovery * frameTime;
			if (v->boostMP > 100.0f) v->boostMP = 100.0f;
		}
		t = targetSpeed(i);
		a = v->accel;
		if (v->getaway > 0.0f && v->getawayTime > 0.0f) { a *= 1.0f + v->getaway; v->getawayTime -= frameTime; }
		if (t < v->vel) a = 20.0f * v->brakeRatio;
		if (v->vel < t) v->vel = v->vel + a * frameTime > t ? t : v->vel + a * frameTime;
		else v->vel = v->vel - a * frameTime < t ? t : v->vel - a * frameTime;
		d = v->vel * g_velScale * frameTime;
		v->pos[0] += v->look[0] * d; v->pos[1] += v->look[1] * d; v->pos[2] += v->look[2] * d;
		if (v->camber != 0.0f) {
			/* the steering moves it across the road, never past its edges */
			off = (v->pos[0] - g_roadPos[0]) * g_roadSide[0] + (v->pos[1] - g_roadPos[1]) * g_roadSide[1] + (v->pos[2] - g_roadPos[2]) * g_roadSide[2];
			s = v->camber * d * STEER_SIDE;
			if (off + s > ROAD_HALF_WIDTH) s = ROAD_HALF_WIDTH - off;
			if (off + s < -ROAD_HALF_WIDTH) s = -ROAD_HALF_WIDTH - off;
			v->pos[0] += g_roadSide[0] * s; v->pos[1] += g_roadSide[1] * s; v->pos[2] += g_roadSide[2] * s;
		}
		if (g_triggerOn)
			v->totalDis += d;
	}
	collide();
	ghostStep(frameTime);
	g_time += frameTime;
	g_frames++;
	snprintf(g_profile, sizeof(g_profile), "frame %d time %.3f dt %.4f vehicles %d", g_frames, g_time, frameTime, g_n);
}

EXPORT void SRGS_end(float frameTime)
{
	SRGS_update(frameTime);
	g_recNext = 0.0f;
	ghostStep(0.0f);	/* the final sample of the record */
}

EXPORT void *SRGS_getProfilerLastFrameResult(void) { return g_profile; }

EXPORT void loadFilterFile(const char *file)
{
	char line[512];
	FILE *f = fopen(file ? file : "", "rb");
	int i;
	for (i = 0; i < g_wordN; ++i) free(g_words[i]);
	free(g_words); g_words = NULL; g_wordN = 0;
	if (!f) return;
	while (fgets(line, sizeof(line), f)) {
		line[strcspn(line, "\r\n")] = 0;
		if (!line[0]) continue;
		g_words = realloc(g_words, (g_wordN + 1) * sizeof(char *));
		g_words[g_wordN++] = dupstr(line);
	}
	fclose(f);
}

static int containsNoCase(const char *s, const char *w)
{
	size_t n = strlen(w), i;
	for (; *s; ++s) {
		for (i = 0; i < n && s[i] && tolower((unsigned char)s[i]) == tolower((unsigned char)w[i]); ++i) ;
		if (i == n) return 1;
	}
	return 0;
}

/* true when the word holds none of the loaded filter words; with no filter loaded it refuses */
EXPORT int checkWord(const char *word)
{
	int i;
	free(g_lastWord);
	g_lastWord = dupstr(word);
	if (g_wordN == 0) return 0;
	for (i = 0; i < g_wordN; ++i)
		if (containsNoCase(g_lastWord, g_words[i])) return 0;
	return 1;
}

/* no table of known-good digests exists here, so the check is refused and the error flag stays set */
EXPORT int checkMd5(const char *subkey, const char *file) { (void)subkey; (void)file; return 0; }

EXPORT int getMd5CheckErrorFlag(void) { return 1; }

/* no key or IV is handed out: the arrays are left as they are and -1 is returned */
EXPORT int getDataGate(int *outKey, int outKeySize, int *outIV, int outIVSize)
{
	(void)outKey; (void)outKeySize; (void)outIV; (void)outIVSize;
	return -1;
}

/* MD5 (RFC 1321) of a file, as 32 lower-case hex digits; "" when the file cannot be read */
static const uint32_t K[64] = {
	0xd76aa478, 0xe8c7b756, 0x242070db, 0xc1bdceee, 0xf57c0faf, 0x4787c62a, 0xa8304613, 0xfd469501,
	0x698098d8, 0x8b44f7af, 0xffff5bb1, 0x895cd7be, 0x6b901122, 0xfd987193, 0xa679438e, 0x49b40821,
	0xf61e2562, 0xc040b340, 0x265e5a51, 0xe9b6c7aa, 0xd62f105d, 0x02441453, 0xd8a1e681, 0xe7d3fbc8,
	0x21e1cde6, 0xc33707d6, 0xf4d50d87, 0x455a14ed, 0xa9e3e905, 0xfcefa3f8, 0x676f02d9, 0x8d2a4c8a,
	0xfffa3942, 0x8771f681, 0x6d9d6122, 0xfde5380c, 0xa4beea44, 0x4bdecfa9, 0xf6bb4b60, 0xbebfbc70,
	0x289b7ec6, 0xeaa127fa, 0xd4ef3085, 0x04881d05, 0xd9d4d039, 0xe6db99e5, 0x1fa27cf8, 0xc4ac5665,
	0xf4292244, 0x432aff97, 0xab9423a7, 0xfc93a039, 0x655b59c3, 0x8f0ccc92, 0xffeff47d, 0x85845dd1,
	0x6fa87e4f, 0xfe2ce6e0, 0xa3014314, 0x4e0811a1, 0xf7537e82, 0xbd3af235, 0x2ad7d2bb, 0xeb86d391,
};
static const int R[16] = { 7, 12, 17, 22, 5, 9, 14, 20, 4, 11, 16, 23, 6, 10, 15, 21 };

static void md5Block(uint32_t h[4], const unsigned char *p)
{
	uint32_t w[16], a = h[0], b = h[1], c = h[2], d = h[3], f, t;
	int i, g;
	for (i = 0; i < 16; ++i)
		w[i] = p[i * 4] | p[i * 4 + 1] << 8 | p[i * 4 + 2] << 16 | (uint32_t)p[i * 4 + 3] << 24;
	for (i = 0; i < 64; ++i) {
		if (i < 16) { f = (b & c) | (~b & d); g = i; }
		else if (i < 32) { f = (d & b) | (~d & c); g = (5 * i + 1) & 15; }
		else if (i < 48) { f = b ^ c ^ d; g = (3 * i + 5) & 15; }
		else { f = c ^ (b | ~d); g = (7 * i) & 15; }
		t = a + f + K[i] + w[g];
		a = d; d = c; c = b;
		b += (t << R[(i / 16) * 4 + (i & 3)]) | (t >> (32 - R[(i / 16) * 4 + (i & 3)]));
	}
	h[0] += a; h[1] += b; h[2] += c; h[3] += d;
}

EXPORT char *getFileMd5(const char *file)
{
	uint32_t h[4] = { 0x67452301, 0xefcdab89, 0x98badcfe, 0x10325476 };
	unsigned char buf[128];
	uint64_t len = 0;
	size_t n;
	char *out;
	int i;
	FILE *f = fopen(file ? file : "", "rb");
	if (!f) return dupstr("");
	while ((n = fread(buf, 1, 64, f)) == 64) { md5Block(h, buf); len += 64; }
	fclose(f);
	len += n;
	buf[n++] = 0x80;
	memset(buf + n, 0, 128 - n);
	n = n > 56 ? 128 : 64;
	for (i = 0; i < 8; ++i) buf[n - 8 + i] = (unsigned char)((len * 8) >> (8 * i));
	md5Block(h, buf);
	if (n == 128) md5Block(h, buf + 64);
	out = malloc(33);
	for (i = 0; i < 16; ++i) sprintf(out + i * 2, "%02x", (h[i / 4] >> (8 * (i % 4))) & 0xff);
	return out;
}

/* ---------------------------------------------------------------- TriggerInterface */

/* the lap length is the first number in the trigger file, else DEFAULT_LAP */
EXPORT void initTrigger(const char *triggerFile, int num)
{
	FILE *f = fopen(triggerFile ? triggerFile : "", "r");
	float lap = 0.0f;
	if (f) { if (fscanf(f, "%f", &lap) != 1) lap = 0.0f; fclose(f); }
	g_lap = lap > 0.0f ? lap : DEFAULT_LAP;
	g_placeNum = num > 0 && num <= g_n ? num : g_n;
}

/* the start line is at the player (vehicle 0): each vehicle's distance is how far ahead of it it stands */
EXPORT void setStartPoint(void)
{
	int i;
	for (i = 0; i < g_n; ++i)
		g_v[i].totalDis = (g_v[i].pos[0] - g_v[0].pos[0]) * g_v[0].look[0] + (g_v[i].pos[1] - g_v[0].pos[1]) * g_v[0].look[1] + (g_v[i].pos[2] - g_v[0].pos[2]) * g_v[0].look[2];
}

EXPORT void enableWrongDirWall(int enable) { g_wrongDirWall = enable; }

EXPORT float getCarTotalDis(int id) { Veh *v = veh(id); return v ? v->totalDis : 0.0f; }

EXPORT int getCarRound(int id)
{
	Veh *v = veh(id);
	return v && v->totalDis > 0.0f ? (int)(v->totalDis / g_lap) : 0;
}

EXPORT float getCarRoundDis(int id)
{
	Veh *v = veh(id);
	return v ? v->totalDis - getCarRound(id) * g_lap : 0.0f;
}

EXPORT int getCarPlace(int id)
{
	int i, place = 1;
	Veh *v = veh(id);
	if (!v) return 0;
	for (i = 0; i < g_placeNum; ++i)
		if (i != id && (g_v[i].totalDis > v->totalDis || (g_v[i].totalDis == v->totalDis && i < id)))
			place++;
	return place;
}

EXPORT float getTotalRoadDis(void) { return g_lap; }

/* 1: the right way (every vehicle drives forward along its track) */
EXPORT int getCarDir(int id) { return veh(id) ? 1 : 0; }

/* -1: no hint trigger (no trigger geometry here) */
EXPORT int getUITrigger(int id) { (void)id; return -1; }

/* ---------------------------------------------------------------- AIInterface */

EXPORT int initAI(const char *aiFile, int stage)
{
	FILE *f = fopen(aiFile ? aiFile : "", "r");
	(void)stage;
	if (!f) return 0;
	fclose(f);
	return 1;
}

EXPORT void setAIScale(float scale) { g_aiScale = scale; }

EXPORT int createAIVehicle(int id, int aiID, int isPlayer)
{
	Veh *v = veh(id);
	(void)aiID;
	if (!v) return 0;
	v->ai = !isPlayer;
	return 1;
}

EXPORT int initialAIVeh(void) { return g_n > 0; }

EXPORT void enableAI(int val) { g_aiOn = val; }

EXPORT void changeAIKeepDistance(int id, int targetID, float dis, float maxVel, float minVel)
{
	Veh *v = veh(id);
	if (!v) return;
	v->keepTarget = targetID; v->keepDis = dis; v->aiMax = maxVel; v->aiMin = minVel;
}

EXPORT void setBehaviorSpeed(int id, float minVel, float maxVel, float targetVel)
{
	Veh *v = veh(id);
	if (!v) return;
	v->aiMin = minVel; v->aiMax = maxVel; v->aiTarget = targetVel; v->keepTarget = -1;
}

EXPORT void enableTrigger(int val) { g_triggerOn = val; }

EXPORT void enableAIVeh(int id, int smooth, float targetSpeed, int behaviorIndex)
{
	Veh *v = veh(id);
	(void)behaviorIndex;
	if (!v) return;
	v->aiForced = 1;
	if (targetSpeed >= 0.0f) {
		v->aiTarget = targetSpeed;
		if (!smooth) v->vel = targetSpeed;
	}
}

EXPORT void disableAIVel(int id, int resetSpeed, int resetVR)
{
	Veh *v = veh(id);
	if (!v) return;
	v->aiForced = 0;
	if (resetSpeed) v->vel = 0.0f;
	if (resetVR) { v->throttle = 0.0f; v->camber = 0.0f; v->brake = 0.0f; }
}

/* street cars (physics manager type 1) drive at a traffic speed: STREET_SPEED of their top speed */
EXPORT void initialStreetCar(void)
{
	int i;
	for (i = 0; i < g_n; ++i)
		if (g_v[i].phyMgrType == 1) g_v[i].aiTarget = g_v[i].velMax * STREET_SPEED;
}

EXPORT void disableAIVelAndCol(int id)
{
	Veh *v = veh(id);
	if (v) { v->ai = 0; v->aiForced = 0; }
}

/* 1 (visible) for each vehicle */
EXPORT void getSTVisibleStates(int *states)
{
	int i;
	for (i = 0; states && i < g_n; ++i) states[i] = 1;
}

/* ---------------------------------------------------------------- GhostInterface */

EXPORT void ghostInitial(int recordVehID, int ghostVehID)
{
	g_recVeh = recordVehID; g_ghostVeh = ghostVehID;
	g_recN = 0; g_recClock = 0.0f; g_recNext = 0.0f; g_playClock = 0.0f;
	g_recording = 0; g_playing = 0;
}

EXPORT void ghostRelease(void)
{
	free(g_rec); free(g_play);
	g_rec = g_play = NULL; g_recN = g_recCap = g_playN = 0;
	g_recording = g_playing = 0; g_recVeh = g_ghostVeh = -1;
}

EXPORT int ghostLoad(const char *file)
{
	Sample s, *p = NULL;
	int n = 0;
	char head[16];
	FILE *f = fopen(file ? file : "", "r");
	if (!f) return 0;
	if (fscanf(f, "%15s", head) != 1 || strcmp(head, "SRGHOST") != 0) { fclose(f); return 0; }
	while (fscanf(f, "%f %f %f %f %f %f", &s.t, &s.dis, &s.x, &s.y, &s.z, &s.vel) == 6) {
		p = realloc(p, (n + 1) * sizeof(Sample));
		p[n++] = s;
	}
	fclose(f);
	if (n == 0) { free(p); return 0; }
	free(g_play);
	g_play = p; g_playN = n;
	return 1;
}

EXPORT void ghostSave(const char *file)
{
	int i;
	FILE *f = fopen(file ? file : "", "w");
	if (!f) return;
	fprintf(f, "SRGHOST\n");
	for (i = 0; i < g_recN; ++i)
		fprintf(f, "%.4f %.3f %.3f %.3f %.3f %.3f\n", g_rec[i].t, g_rec[i].dis, g_rec[i].x, g_rec[i].y, g_rec[i].z, g_rec[i].vel);
	fclose(f);
}

EXPORT void ghostSetRecord(int record)
{
	if (record && !g_recording) { g_recN = 0; g_recClock = 0.0f; g_recNext = 0.0f; }
	g_recording = record;
}

EXPORT void ghostSetPlay(int play)
{
	if (play && !g_playing) g_playClock = 0.0f;
	g_playing = play;
}

EXPORT void ghostSetRecordInterval(float timeInterval) { if (timeInterval > 0.0f) g_recInterval = timeInterval; }

/* ---------------------------------------------------------------- PhysicsInterface */

EXPORT void initPhyPlayer(int motoType, int spdLV, int accLV, int hdlLV, int boostLV, int id)
{
	Veh *v = veh(id);
	if (!v) return;
	resetVeh(v);
	v->vehicleType = motoType;
	v->velMax = 55.0f + 1.5f * spdLV;
	v->accel = 8.0f + 0.5f * accLV;
	v->boostVelAdd = 15.0f + 0.5f * boostLV;
	(void)hdlLV;
}

EXPORT void upgradePhyPlaryerHdl(float fSlideConst, float fSelfRotConst, float maxDriftAngle, float reducedRadius, int id)
{
	/* handling only shapes drifting, which this straight track has none of */
	(void)fSlideConst; (void)fSelfRotConst; (void)maxDriftAngle; (void)reducedRadius; (void)id;
}

static void norm(float *a)
{
	float l = a[0] * a[0] + a[1] * a[1] + a[2] * a[2], r = 1.0f;
	int i;
	if (l <= 0.0f) return;
	for (i = 0; i < 20; ++i) r = 0.5f * (r + l / r);	/* sqrt without libm */
	a[0] /= r; a[1] /= r; a[2] /= r;
}

EXPORT void setInitPos(const float *pos, const float *up, const float *look, int id)
{
	Veh *v = veh(id);
	if (!v) return;
	set3(v->pos, pos); set3(v->up, up); set3(v->look, look);
	norm(v->up); norm(v->look);
	/* right = up x forward (left-handed, y up) */
	v->side[0] = v->up[1] * v->look[2] - v->up[2] * v->look[1];
	v->side[1] = v->up[2] * v->look[0] - v->up[0] * v->look[2];
	v->side[2] = v->up[0] * v->look[1] - v->up[1] * v->look[0];
	norm(v->side);
	if (id == 0) { get3(v->pos, g_roadPos); get3(v->side, g_roadSide); }
}

EXPORT void forceEnableGetaway(float ratio, int id) { Veh *v = veh(id); if (v) { v->getaway = ratio; if (v->getawayTime <= 0.0f) v->getawayTime = 2.0f; } }

EXPORT void setPhyMgrType(int index, int type) { Veh *v = veh(index); if (v) v->phyMgrType = type; }

EXPORT void setVR(float throttle, float camber, float brake, int delay, int id, float delayRatio1, float delayRatio2)
{
	Veh *v = veh(id);
	(void)delay; (void)delayRatio1; (void)delayRatio2;
	if (!v) return;
	v->throttle = throttle < 0.0f ? 0.0f : throttle > 1.0f ? 1.0f : throttle;
	v->camber = camber; v->brake = brake;
}

EXPORT void triggerBoost(int b, int id)
{
	Veh *v = veh(id);
	if (!v) return;
	if (v->boosting && !b) v->freeze = FREEZE_TIME;
	v->boosting = b && v->boostMP > 0.0f;
}

EXPORT void triggerProstrate(int b, int id) { Veh *v = veh(id); if (v) v->prostrate = b; }

EXPORT void setDriftSwitch(int id, int val) { Veh *v = veh(id); if (v) v->drift = val; }

EXPORT void setVehicleType(int type, int id) { Veh *v = veh(id); if (v) v->vehicleType = type; }

EXPORT void setColCorners(const float *pos, int id) { Veh *v = veh(id); if (v && pos) memcpy(v->colCorners, pos, sizeof(v->colCorners)); }

EXPORT void setRolloverState(int state, int id) { Veh *v = veh(id); if (v && v->enableRollover) v->rollover = state; }

EXPORT void endRolloverState(int id) { Veh *v = veh(id); if (v) v->rollover = NO_STATE; }

EXPORT void setBoostMPRecovery(float val, int id) { Veh *v = veh(id); if (v) v->boostRecovery = val; }

EXPORT void setColInvincibleTime(float val, int id) { Veh *v = veh(id); if (v) v->colInvincibleTime = val; }

EXPORT void setBrakeRatio(float val, int id) { Veh *v = veh(id); if (v && val > 0.0f) v->brakeRatio = val; }

EXPORT void setEnableRollover(int b, int id) { Veh *v = veh(id); if (v) v->enableRollover = b; }

EXPORT void rollingStart(float velocity, int id) { Veh *v = veh(id); if (v) v->vel = velocity; }

EXPORT void standingStart(int id) { Veh *v = veh(id); if (v) v->vel = 0.0f; }

EXPORT void resetBoost(int id) { Veh *v = veh(id); if (v) v->boostMP = 100.0f; }

EXPORT void setGetawayTime(float f, int id) { Veh *v = veh(id); if (v) v->getawayTime = f; }

EXPORT void setProstrateConstLow(float f, int id) { Veh *v = veh(id); if (v) v->prostrateLow = f; }

EXPORT void setProstrateConstHigh(float f, int id) { Veh *v = veh(id); if (v) v->prostrateHigh = f; }

EXPORT void getPos(int id, float *pos) { Veh *v = veh(id); if (v) get3(v->pos, pos); }

EXPORT void getLook(int id, float *look) { Veh *v = veh(id); if (v) get3(v->look, look); }

EXPORT void getUp(int id, float *up) { Veh *v = veh(id); if (v) get3(v->up, up); }

EXPORT void getSide(int id, float *side) { Veh *v = veh(id); if (v) get3(v->side, side); }

EXPORT float getCamber(int id) { Veh *v = veh(id); return v ? v->camber : 0.0f; }

EXPORT float getRiseAngle(int id) { (void)id; return 0.0f; }

EXPORT float getDriftAngle(int id) { (void)id; return 0.0f; }

EXPORT float getVel(int id) { Veh *v = veh(id); return v ? v->vel : 0.0f; }

EXPORT float getBoostMP(int id) { Veh *v = veh(id); return v ? v->boostMP : 0.0f; }

EXPORT float getBoostMPExpense(int id) { Veh *v = veh(id); return v ? v->boostExpense : 0.0f; }

EXPORT float getRPM(int id)
{
	Veh *v = veh(id);
	return v && v->velMax > 0.0f ? 1000.0f + 9000.0f * v->vel / (v->velMax + v->boostVelAdd) : 0.0f;
}

/* 0 speedometer, 2 boosting, 3 briefly after a boost ends */
EXPORT int getBoostUIState(int id) { Veh *v = veh(id); return !v ? 0 : v->boosting ? 2 : v->freeze > 0.0f ? 3 : 0; }

EXPORT int getRolloverState(int id) { Veh *v = veh(id); return v ? v->rollover : NO_STATE; }

EXPORT int getJumpState(int id) { (void)id; return 0; }

EXPORT int getCollisionState(int id) { Veh *v = veh(id); return v ? v->colState : NO_STATE; }

EXPORT int getCollisionObjId(int id) { Veh *v = veh(id); return v ? v->colObj : -1; }

EXPORT void getCollisionPoint(int id, float *point) { Veh *v = veh(id); if (v) get3(v->pos, point); }

EXPORT float getBrakeVR(int id) { Veh *v = veh(id); return v ? v->brake : 0.0f; }

EXPORT int getWheelieState(int id) { (void)id; return 0; }

EXPORT void setCanBumpNPC(int flag) { g_canBumpNPC = flag; }

EXPORT void setReduceVelForCar(int flag, int id) { Veh *v = veh(id); if (v) v->reduceVelForCar = flag; }

EXPORT void setReduceVelForWall(int flag, int id) { Veh *v = veh(id); if (v) v->reduceVelForWall = flag; }

/* places carId dist ahead of the player (vehicle 0) at speed vel */
EXPORT void resetCar(int carId, float vel, float dist)
{
	Veh *v = veh(carId), *p = veh(0);
	int i;
	if (!v || !p) return;
	if (carId != 0) {
		for (i = 0; i < 3; ++i) v->pos[i] = p->pos[i] + p->look[i] * dist;
		v->totalDis = p->totalDis + dist;
	}
	v->vel = vel; v->rollover = NO_STATE;
}

EXPORT void resetFrontOfPlayer(int carID, int targetID, float vel, float dist)
{
	Veh *v = veh(carID), *t = veh(targetID);
	int i;
	if (!v || !t || v == t) return;
	for (i = 0; i < 3; ++i) { v->pos[i] = t->pos[i] + t->look[i] * dist; v->look[i] = t->look[i]; v->up[i] = t->up[i]; v->side[i] = t->side[i]; }
	v->totalDis = t->totalDis + dist;
	v->vel = vel; v->rollover = NO_STATE;
}

EXPORT void setColReduceVelRatio(float f, int id) { Veh *v = veh(id); if (v) v->colReduceVelRatio = f; }

EXPORT float getColReduceVelRatio(int id) { Veh *v = veh(id); return v ? v->colReduceVelRatio : 0.0f; }

EXPORT void prohibitRollover(int id) { Veh *v = veh(id); if (v) v->rollover = NO_STATE; }

EXPORT void enhanceBoostVelMax(float f, int id) { Veh *v = veh(id); if (v) v->boostVelAdd += f; }

EXPORT void enhanceVelMax(float f, int id) { Veh *v = veh(id); if (v) v->velMax += f; }

EXPORT void setGlobalVelocityScale(float f) { g_velScale = f; }

EXPORT void setBoostMPExpense(float f, int id) { Veh *v = veh(id); if (v && f > 0.0f) v->boostExpense = f; }

EXPORT void setEngineTorqueRatio(float f, int id) { Veh *v = veh(id); if (v) v->torque = f; }

EXPORT float getEngineTorqueRatio(int id) { Veh *v = veh(id); return v ? v->torque : 0.0f; }
