/* Stand-in for the network board and its driver MDFUNC32.DLL, which can't be had here:
   one board on channel 51, with zeroed device memory that lasts as long as the process. */
#include <stdint.h>
#include <string.h>

#define BOARD_CHANNEL 51
#define PATHS 16
#define STATIONS 256
#define DEVTYPES 64
#define WORDS 1024

enum { OK, NO_BOARD, NO_FREE_PATH, PATH_NOT_OPEN, OUT_OF_RANGE };

static char open_paths[PATHS + 1];
static int16_t memory[STATIONS][DEVTYPES][WORDS];

int16_t mdOpen(int16_t chan, int16_t mode, int32_t *path)
{
    if (chan != BOARD_CHANNEL)
        return NO_BOARD;
    for (int32_t p = 1; p <= PATHS; p++)
        if (!open_paths[p])
        {
            open_paths[p] = 1;
            *path = p;
            return OK;
        }
    return NO_FREE_PATH;
}

static int is_open(int32_t path)
{
    return path >= 1 && path <= PATHS && open_paths[path];
}

int16_t mdClose(int32_t path)
{
    if (!is_open(path))
        return PATH_NOT_OPEN;
    open_paths[path] = 0;
    return OK;
}

/* Copies size bytes between data and the memory of station stno, device type devtyp, from word devno on. */
static int16_t transfer(int32_t path, int16_t stno, int16_t devtyp, int16_t devno, int16_t size, int16_t *data, int send)
{
    if (!is_open(path))
        return PATH_NOT_OPEN;
    if (stno < 0 || stno >= STATIONS || devtyp < 0 || devtyp >= DEVTYPES || devno < 0 || size < 0
        || devno * 2 + size > WORDS * 2)
        return OUT_OF_RANGE;
    int16_t *words = memory[stno][devtyp] + devno;
    memcpy(send ? words : data, send ? data : words, size);
    return OK;
}

int16_t mdSend(int32_t path, int16_t stno, int16_t devtyp, int16_t devno, int16_t *size, int16_t *data)
{
    return transfer(path, stno, devtyp, devno, *size, data, 1);
}

int16_t mdReceive(int32_t path, int16_t stno, int16_t devtyp, int16_t devno, int16_t *size, int16_t *data)
{
    return transfer(path, stno, devtyp, devno, *size, data, 0);
}
