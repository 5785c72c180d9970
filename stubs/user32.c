/*
 * Stand-in for Windows' user32.dll under Mono on Linux (built as libuser32.so beside each
 * assembly folder that loads the browser). GetWindowLong and SetWindowLong only keep each
 * handle's style words in memory; nothing on screen changes.
 */
#include <stdlib.h>

struct WindowLong
{
	void *hWnd;
	int nIndex;
	int value;
};

static struct WindowLong *windowLongs;
static int windowLongCount;

/* Finds the stored word of a handle and index, adding a zero word the first time. */
static struct WindowLong *FindWindowLong(void *hWnd, int nIndex)
{
	int i;

	for (i = 0; i < windowLongCount; i++)
		if (windowLongs[i].hWnd == hWnd && windowLongs[i].nIndex == nIndex)
			return &windowLongs[i];

	windowLongs = realloc(windowLongs, (windowLongCount + 1) * sizeof(struct WindowLong));
	windowLongs[windowLongCount].hWnd = hWnd;
	windowLongs[windowLongCount].nIndex = nIndex;
	windowLongs[windowLongCount].value = 0;
	return &windowLongs[windowLongCount++];
}

int GetWindowLong(void *hWnd, int nIndex)
{
	return FindWindowLong(hWnd, nIndex)->value;
}

/* Stores the new word and returns the previous one. */
int SetWindowLong(void *hWnd, int nIndex, int dwNewLong)
{
	struct WindowLong *windowLong = FindWindowLong(hWnd, nIndex);
	int previous = windowLong->value;

	windowLong->value = dwNewLong;
	return previous;
}
